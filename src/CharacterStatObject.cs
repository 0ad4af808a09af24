/*
 * Holds one character stat: a base value capped by a maximum, a list of timed StatMods that adjust
 * it, and a per-stat upgrade counter that spends the owning character's attribute points.
 * CalculatedValue adds every mod's flat amount to BaseValue and then multiplies by the product of
 * their percent factors. Mods only expire if ProcessStartOfTurn and ProcessEndOfTurn both run each
 * turn. SaveData and LoadData handle the same fields in the same order, gated by the save's
 * version number.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterStatObject {
	public static string[] CoreStatName = { "tio_Strength", "tio_Dexterity", "tio_Intelligence", "tio_Charisma", "tio_Constitution", "tio_Wisdom" };
	public static string[] SubStatName = { "tio_HP", "tio_Defense", "tio_Attack", "tio_Speed", "tio_Perception", "tio_Spirit", "tio_Accuracy","tio_CritChance","tio_CritDamage", "tio_Move", "tio_Sprint","tio_Evasion","tio_Mending", "tio_focus"};

	public static string[] CoreStatNameShort = { "tio_STR", "tio_DEX", "tio_INT", "tio_CHA", "tio_CON", "tio_WIS" };
	public static string[] SubStatNameShort = { "tio_HP", "tio_DEF", "tio_ATK", "tio_SPD", "tio_PERC", "tio_SPIRIT","tio_ACC","tio_CRIT","tio_CRITDMG","tio_MOVE", "tio_SPRT","tio_EVA","tio_MEND","tio_FOC"};

	
	public int UpgradePointsToNextLevel = 6;
	public int UpgradePointsSpent;
	public int UpgradeTotalPointsSpent;
	public int UpgradedLevel;
	
	public float MaxStat {
		get {
			return mMaxStat;
		}
		set {
			mMaxStat = value;
			// Lowering the maximum pulls BaseValue down to it; raising it leaves BaseValue
			// unchanged.
			BaseValue =Mathf.Min( mMaxStat, BaseValue);
		}
	}

	public float Percent {
		get {
			return (float)CalculatedValue / (float)GetMaxHP();
		}
	}

	public virtual float GetMaxHP() {
		Debug.LogError("this is a hack and should not call this here");
		return MaxStat;
	}

	public virtual float InjuryModifierValue {
		get {
			return 0.0f;
		}
	}

	public virtual float AgeModifierValue {
		get {
			return 0.0f;
		}
	}

	public virtual float GearModifierValue {
		get {
			return 0.0f;
		}
	}
	
	public virtual float TraitModifierValue {
		get {
			return 0.0f;
		}
	}

	

	/// <summary>
	/// Returns the total points spent on this stat so the caller can refund them; the character's
	/// available point pool is not changed here.
	/// </summary>
	public virtual int ResetPoints() {
		int pointsRefunded = UpgradeTotalPointsSpent;
		
		UpgradeTotalPointsSpent = 0;
		UpgradePointsSpent = 0;
		UpgradedLevel = 0;
		
		return pointsRefunded;
	}

	public virtual float BaseValue {
		get;
		set;
	}

	public virtual float OriginalValue {
		get;
		set;
	}

	public virtual void IncreaseBaseValue(float value) {
		OriginalValue += value;
	}
	
	public virtual float CalculatedValue {
		get {
			float totalModNum = 0.0f;
			// Example: BaseValue 10 with mods (+2, 1.0) and (+3, 1.5) gives (10 + 5) * 1.5 = 22.5.
			for (int i = 0; i < StatMods.Count; i++) {
				totalModNum += StatMods[i].ModNumAmount;
			}

			float totalModPercent = 1.0f;
			for (int i = 0; i < StatMods.Count; i++) {
				// A percent of zero is skipped rather than zeroing the stat; only exactly -999
				// forces the whole multiplier to zero, whatever the other mods are.
				if (StatMods[i].ModPercentAmount != 0.0f) {
					if (StatMods[i].ModPercentAmount == -999.0f) {
						totalModPercent = 0.0f;
						break;
					} else {
						totalModPercent *= StatMods[i].ModPercentAmount;
					}
				}
			}

			return (BaseValue + totalModNum) * totalModPercent;
			
		}
	}

	/** Note that a derived class can/would override this behavior. */
	public virtual void TriggerLevelUp() {
		// Carries any excess points over; with 6 points needed, the sixth point leaves
		// UpgradePointsSpent at 0 and raises the level by one.
		UpgradePointsSpent -= UpgradePointsToNextLevel;
		UpgradedLevel++;
	}

	public void ProcessEndOfTurn() {
		for (int i = 0; i < StatMods.Count; i++) {
			if (StatMods[i].OnEndTurn() == true) {
				StatMods.RemoveAt(i);
				// Step back so the element shifted into this index by the removal is not skipped.
				i--;
			}
		}
	}

	public void ProcessStartOfTurn() {
		for (int i = 0; i < StatMods.Count; i++) {
			if (StatMods[i].OnStartTurn() == true) {
				StatMods.RemoveAt(i);
				i--;
			}
		}
	}

	//returns true if a level is gained up from this
	public bool AddUpgradePoint() {
		// Does nothing and returns false when the owning character has no attribute points left.
		if (mCharacter.AttributePointsAvailable > 0) {
			mCharacter.AttributePointsAvailable--;
			UpgradePointsSpent++;
			UpgradeTotalPointsSpent++;
			if (UpgradePointsSpent >= UpgradePointsToNextLevel) {
				TriggerLevelUp();
				return true;

			}
		}

		return false;

	}

	public List<StatMod> StatMods = new List<StatMod>();
	protected bool mHasMin = true;
	protected bool mHasMax =true;

	public CharacterStatObject(float maxStat, string name, string shortName, BaseClass c) {
		mCharacter = c;
		MaxStat = BaseValue = maxStat;
		Name = name;
		ShortName = shortName;
	}

	//Set any starting value, including within its Min and Max value, so it should be used with CAUTION
	public void SetStartingValue(float value) {
		// The chain runs right to left: the MaxStat setter first clamps the old BaseValue, then
		// BaseValue and OriginalValue are set to the new value.
		OriginalValue = BaseValue = MaxStat = value;
	}

    public bool IsProficient;
    private float mMaxStat;
    public string  Name;
    public string ShortName;
    protected BaseClass mCharacter;

#region saveload
    public virtual void SaveData(ES2Writer writer) {
       
        writer.Write( mMaxStat);

        writer.Write( Name);
        writer.Write( ShortName);
        writer.Write( mHasMin);
        writer.Write( mHasMax);
        writer.Write( mCharacter.UNIQUE_ID.ToString());


        writer.Write( BaseValue);
        	
		writer.Write(UpgradePointsSpent);
		writer.Write(UpgradePointsToNextLevel);
		writer.Write(UpgradedLevel);
		writer.Write(UpgradeTotalPointsSpent);

		
        writer.Write( OriginalValue);


    }


    /// <summary>
    /// Reads fields in exactly the order SaveData writes them, and relinks the owner by looking up
    /// the saved unique ID.
    /// </summary>
    public virtual void LoadData( ES2Reader reader) {



        mMaxStat = reader.Read<float>();


		Name = reader.Read<string>();
		ShortName = reader.Read<string>();
		

		mHasMin = reader.Read<bool>();
		mHasMax = reader.Read<bool>();
		
		string mBaseClassId = reader.Read<string>();
		

		mCharacter = RealmSimManager.Instance.FindCharacter(new ShortGuid(mBaseClassId));
		

		BaseValue = reader.Read<float>();

       

		// Saves older than the first build number lack the upgrade fields, and those older than
		// the second lack OriginalValue; those fields keep their current values.
		if(SaveLoadManager.Instance.CurSaveFileHeader.VersionNum >= Boot.FriendsFoesContentUpdate600BuildNumber){
			
			UpgradePointsSpent = reader.Read<int>();
			UpgradePointsToNextLevel = reader.Read<int>();
			UpgradedLevel = reader.Read<int>();
			UpgradeTotalPointsSpent = reader.Read<int>();
			if(SaveLoadManager.Instance.CurSaveFileHeader.VersionNum >= Boot.FriendsFoesContentUpdate601BuildNumber){
				OriginalValue = reader.Read<float>();
			}
		}
    }

    
#endregion
}
