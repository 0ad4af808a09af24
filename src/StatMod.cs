/*
 * A temporary stat modifier with a flat amount and a multiplying percent that expires after a set
 * number of rounds, counted only once a start of turn has been seen.
 */
using UnityEngine;

public class StatMod {
	public int RoundsToLast = 1;
	public int CurRound;
	public float ModPercentAmount = 1.0f;
	public int ModNumAmount;
	public ShortGuid id;
	public bool HasBeenHereSinceStartOfTurn;
	public BaseClass Character;
	
	public StatMod(int totalRounds, int amount,float percent = 1.0f,BaseClass bc=null) {
		id = ShortGuid.NewGuid();
		RoundsToLast = totalRounds;
		ModNumAmount = amount;
		ModPercentAmount = percent;
		Character = bc;
		
	}
	
	public bool OnStartTurn() {

		HasBeenHereSinceStartOfTurn = true;
		return false;
	}
	
	//return True if we are done and need to be removed. 
	public bool OnEndTurn() {
		// A RoundsToLast of -1 never expires.
		if (HasBeenHereSinceStartOfTurn && RoundsToLast != -1) {
			CurRound++;
			if (CurRound >= RoundsToLast) {
				return true;
			}
		}
		
		return false;
	}
	
}
