/*
 * Shatterable obstacle that holds the end of the round once broken, shows its particles, then
 * fears neighbouring units that are not knocked down, each toward its closest opponent. The round
 * block is released when the effect ends, or on disable if still held.
 */
using System.Collections;
using UnityEngine;

public class DreadshroomObstacle : GenericShatterObstacle
{
	public override void OnShatter()
	{
		this.RoundBlocker = CombatEngineTIO.Instance.AddEndOfRoundBlock("dreadShroom", -1f);
		base.StartCoroutine(this._doEffect());
	}

	private IEnumerator _doEffect()
	{
		// Hex is read once before the delays, so the later neighbour query uses the hex at shatter
		// time.
		MyHexagon h = this.Hex;
		this.Particles.SetActive(true);
		yield return new WaitForSeconds(1.5f);
		foreach (Cell cell in h.GetValidCellNeighboursWithUnits())
		{
			if (!cell.Unit.CharacterClass.IsKnockedDown && cell.Unit.CharacterClass.CanBeFeared)
			{
				cell.Unit.CharacterClass.AddDebuff(new DebuffFear(cell.Unit.CharacterClass, CombatEngineTIO.Instance.GetClosestOpponent(cell.Unit.CharacterClass), 1));
			}
		}
		// The round stays held a further three seconds after the fear lands.
		yield return new WaitForSeconds(3f);
		CombatEngineTIO.Instance.RemoveEndOfRoundBlock(this.RoundBlocker);
		this.RoundBlocker = ShortGuid.Empty;
		yield break;
	}

	public override void OnDisable()
	{
		if (this.RoundBlocker != ShortGuid.Empty)
		{
			CombatEngineTIO.Instance.RemoveEndOfRoundBlock(this.RoundBlocker);
		}
		base.OnDisable();
	}

	public GameObject Particles;

	public ShortGuid RoundBlocker = ShortGuid.Empty;
}
