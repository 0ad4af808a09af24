/*
 * Base class for player character skills that adds charge-limited uses, upgrade data, lock state
 * and two-step targeting on top of BaseSkill. PostInit replaces the default upgrade data with one
 * built from the ability config. From then on, range, damage, healing, description and use counts
 * all read from that upgrade data. DoSkill, FinishChanneling and OutOfCombatUse spend charges,
 * while StartOfTurn and task-bar selection reset the first selected cell and the push directions.
 * SaveData and LoadData store the lock flag, the combat flag and the upgrade state in a fixed
 * order.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PlayerSkill : BaseSkill
{
    public MyHexagon FirstCell { get; set; }
    public string PreviewLocation = "";
    public SkillUpgradeData UpgradeData;
    public bool IsBeingUsedForCombat;
    public bool ChoosePushDirection;                //For skills such as Push that have a 2nd step after targetting the skill, choosing which direction you'll push people
    /// <summary>
    /// Both push directions start at TOTAL_DIRECTIONS, and StartOfTurn returns them to it.
    /// </summary>
    public HexDirection ChosenPushDirection = HexDirection.TOTAL_DIRECTIONS;
    public HexDirection ChosenPushDirectionFirst = HexDirection.TOTAL_DIRECTIONS;
    public bool CanTargetSameCellTwice = true;
    public bool Requires2Cells;
    public bool ShowGhostOnHexHighlight;
    public MyHexagon SpecialGhostHex;
	public bool IsUnlocked;
	public bool UseCustomTargeting;

    public virtual int LengthOfChannel => 0;

    public virtual void SetFirstCellSelected(MyHexagon h)
    {
        // A click plays only for a real cell, so clearing the selection with null is silent.
        if(h != null)
        {
            FModSounds.Instance.PlayOneShot(FModEvents.ButtonClick);
        }

        FirstCell = h;
    }

    public virtual bool VerifyCellToChoosePushDirection(Cell c)
    {
        return(true);
    }

    public PlayerSkill(BaseClass bc) : base(bc)
    {
        UpgradeData = new SkillUpgradeData();
        IsPlayerSkill = true;
    }

    public override bool StartOfTurn(BaseClass caster)
    {
        ChosenPushDirection = HexDirection.TOTAL_DIRECTIONS;
        ChosenPushDirectionFirst = HexDirection.TOTAL_DIRECTIONS;
        FirstCell = null;
		SetFirstCellSelected(null);
        return base.StartOfTurn(caster);
    }

    public override int Range
    {
        get
        {
            // Adds base range, upgrade range and the user's bonus range; for example, 2 base, 1
            // upgrade and 0 bonus give 3.
            return mRange + UpgradeData.RangeUpgrades + mLastUser.GetBonusRange(this);
        }
    }

    public override bool OnSelectedOnTaskBar(BaseClass user)
    {
        SetFirstCellSelected(null);
        return(base.OnSelectedOnTaskBar(user));
    }

    public override string ResourceSkillIcon
    {
        get
        {
            if(!IsUnlocked)
            {
                return(LOCKED_RESOURCE_ICON);
            }

            return(mResourceSkillIcon);
        }
    }

    public string UpgradeTooltipString()
    {
       return UpgradeData.GetTooltipString();
    }

    public override string Description
    {
        get
        {
            // Upgrade tooltip text is appended only when the description is read; the setter
            // stores plain base text, so the upgrade text is not appended twice.
            return base.Description + UpgradeData.GetTooltipString();
        }
        set
        {
            base.Description = value;
        }
    }

    public virtual void OutOfCombatUse(BaseClass bc)
    {
        // Clamped at zero, so spending with no uses left keeps the count at 0 instead of going
        // negative.
        UpgradeData.CurrentUsesRemaining = Mathf.Max(0, UpgradeData.CurrentUsesRemaining - 1);
        OnPlayAudio();
    }
    
    protected override bool FinishChanneling()
    {
        UpgradeData.CurrentUsesRemaining = Mathf.Max(0, UpgradeData.CurrentUsesRemaining - 1);
        return base.FinishChanneling();
    }
    
    public override List<Cell> GetTargettableCells(Unit unit)
    {
        var ourList = base.GetTargettableCells(unit);
        //For ones that require target first and then 2nd aoe spot, don't highlight the first target cell
        if(Requires2Cells && FirstCell != null && !CanTargetSameCellTwice)
        {
            // Two-cell skills that may not reuse a cell drop the already chosen first cell from
            // the highlight list.
            ourList.Remove(FirstCell);
        }
        return ourList;
    }

	public virtual List<Cell> GetCustomTargeting(List<Cell> cells)
	{
		return cells;
	}

	protected override List<Cell> RemoveInvalidCellsBaseOnSkill(List<Cell> targets) 
	{
		if (UseCustomTargeting) 
		{
			// Custom targeting replaces the base filtering entirely, and by default
			// GetCustomTargeting returns the list unchanged.
			return GetCustomTargeting(targets);
		}
		return base.RemoveInvalidCellsBaseOnSkill(targets);
	}

    public override void DoSkill(BaseClass user, Cell cell, bool costsFocus, float attackStrength)
    {
        // A charge is spent only when the user's flag says so. Otherwise a limited-use skill
        // (MaxUses not -1) is not charged this time, but it sets the flag so that the next ability
        // is charged.
        if(user.NextAbilityCostsCharge)
        {
            UpgradeData.UseSkill(user, this);
        }
        else
        {
            if(UpgradeData.MaxUses != -1)
            {
                user.NextAbilityCostsCharge = true;
            }
        }
        
        base.DoSkill(user, cell, costsFocus, attackStrength);
    }

    public override void PostInit()
    {
        base.PostInit();

        if(DynamicDataManager.Instance.CharacterAbilityConfig.ContainsKey(IdName))
        {
            UpgradeData = new SkillUpgradeData(mLastUser, this);
            var ability = DynamicDataManager.Instance.CharacterAbilityConfig[IdName];
            UpgradeData.SetMaxUses(ability.Charges);
        }
        else
        {
            // Without a config entry, the constructor's default upgrade data stays in place with
            // no max uses set.
            Debug.LogError($"Couldn't find AbilityConfig for {IdName}");
        }
    }

    public bool CheckForUpgrade(int tier = 0, int index = 0)
    {
        return UpgradeData.GetUpgrade(tier, index).IsUnlocked;
    }

    public virtual void OnAbilityUsed_HandleCustomUpgradeEffect(string data) { }
    public virtual void OnAbilitySuccess_HandleCustomUpgradeEffect(string data) { }

    public int UsesRemaining
    {
        get
        {
            if(UpgradeData != null)
            {
                return UpgradeData.CurrentUsesRemaining;
            }
            // -1 means there is no upgrade data to read from.
            return -1;
        }
    }
    
    public bool CanUseSkill
    {
        get
        {
            // The skill is usable while charges are left, when the next ability will not cost a
            // charge, or at any time during active combat.
            return UpgradeData.CurrentUsesRemaining != 0 || !mLastUser.NextAbilityCostsCharge || CombatEngineTIO.Instance.IsCombatActive;
        }
    }

    public override float GetDamageAmount(BaseClass user, float dmg = 1f)
    {
        // The multiplier is 1 plus the upgrade bonus; a bonus of 0.25 turns dmg 1 into 1.25 before
        // it is passed to the base calculation.
        float additionalDamagePercent = 1 + UpgradeData.GetAdditionalDamagePercent();
        return base.GetDamageAmount(user, dmg * additionalDamagePercent);
    }

    public override void OnCellHighlight(Unit caster, Cell targetCell, CellGrid cellGrid, bool showFullCellLit)
    {
        base.OnCellHighlight(caster, targetCell, cellGrid, showFullCellLit);

        if(UsesRemaining == 0)
        {
            Caster.StageObject.ShowFriendlyFireWarning();
        }
    }

	public override float GetHealAmount(BaseClass user, float dmg) 
	{
		float additionalDamagePercent = 1 + UpgradeData.GetAdditionalDamagePercent();
		return base.GetHealAmount(user, dmg * additionalDamagePercent);
	}

    public void SaveData(ES2Writer writer)
    {
        // LoadData reads the same three items in this exact order, so any change must be made in
        // both methods.
        writer.Write(IsBeingUsedForCombat);
        writer.Write(IsUnlocked);
        UpgradeData.SaveData(writer);
    }

    public void LoadData(ES2Reader reader)
    {
        IsBeingUsedForCombat = reader.Read<bool>();
        IsUnlocked = reader.Read<bool>();
        UpgradeData.LoadData(reader);
    }

    public bool CanWeUpgrade(PlayerBaseClass character, AbilityUpgradeTierObject upgrade)
    {
        if(GameSceneManager.Instance.CurrentWorldState == WorldState.CAMP && CombatEngineTIO.Instance.IsCombatActive)
        {
            return false;
        }
        // A skill can have at most six unlocked upgrades across all tiers.
        if(UpgradeData.AllUpgrades.Values.Sum(x => x.IsUnlocked ? 1 : 0) >= 6)
        {
            return false;
        }
        if(character.AbilityUpgradePoints <= 0)
        {
            return false;
        }
        // A node with prerequisites needs at least one of them unlocked.
        if(upgrade.PrevNodes.Count > 0 && upgrade.PrevNodes.FirstOrDefault(d => d.IsUnlocked) == null)
        {
            return false;
        }
        return true;
    }
}
