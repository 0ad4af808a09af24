/*
 * Provides a buff centred on the caster that has two modes, Preservation and Destruction.
 * Selecting the skill shows the BalladeerBattleChords panel. ActivatePreservation and
 * ActivateDestruction record the choice in usePreservation, select the caster's own cell and show
 * the matching effect object. PrepareDamage gives the caster a BuffBalladeerBattleChordUser that
 * carries the chosen mode and hides the panel. AddCellChords reads the same flag to give allies
 * around the caster 99-turn Preservation or Destruction buffs, and returns them. usePreservation
 * is the state shared between the mode choice and these later steps.
 */
using System.Collections.Generic;
using UnityEngine;

public class AbilityBattleChords : PlayerSkill
{
    /// <summary>
    /// Set by the two Activate methods and read by PrepareDamage and AddCellChords. It starts
    /// false, so Destruction applies until Preservation has been chosen.
    /// </summary>
    bool usePreservation;

    public AbilityBattleChords(BaseClass c) : base(c)
    {
        IdName = "BattleChords";
        CanWeCrit = false;
        //sound effects & anims
        mResourceSkillAnimation = "Attack2";
        ForUseOnAlly = true;
        CanTargetSelf = true;
        IsDodgeOrBlockable = false;
        mToolTipInfo.aoeDetails = "1";
        mToolTipInfo.castTimeInfo = "Instant";
        mToolTipInfo.hexPreviewAnim = "AllAdjacent";

        CanBeRedirected = false;

        CurrentSkillTypeClassification = SkillTypeClassification.SPELL_BUFF;

        SkillBarInfoType = InfoBarDetailEnum.SelectAlly;

        CanHighlightCells = false;
    }

    /// <summary>
    /// The visual prefab is parented to the cell's transform, at the cell's position, so it stays
    /// attached to that cell.
    /// </summary>
    public void AddBattleChord(Cell cell, bool preservation)
    {
        if(preservation)
        {
            Object.Instantiate(Loader.Instance.LoadAsset("Prefabs/Combat/CharacterAbilities/Balladeer/BalladeerBattleChordsPreservation/BalladeerBattleChordsPreservation.prefab"), cell.transform.position, Quaternion.identity, cell.transform);
        }
        else
        {
            Object.Instantiate(Loader.Instance.LoadAsset("Prefabs/Combat/CharacterAbilities/Balladeer/BalladeerBattleChordsDestruction/BalladeerBattleChordsDestruction.prefab"), cell.transform.position, Quaternion.identity, cell.transform);
        }
    }

    public override bool OnSelectedOnTaskBar(BaseClass user)
    {
        // The mode panel is shown before the base selection runs. The caster's cell is hidden
        // afterwards, so HideAll is the last state set on that cell.
        CombatEngineTIO.Instance.BalladeerBattleChords.SetActive(true);
        bool returnVal = base.OnSelectedOnTaskBar(user);
        user.StageObject.Cell.HideAll();
        return returnVal;
    }

    public override void OnCellHighlight(Unit caster, Cell targetCell, CellGrid cellGrid, bool showFullCellLit)
    {
        base.OnCellHighlight(caster, targetCell, cellGrid, showFullCellLit);
        // The caster's cell is hidden again after every highlight pass, because the base call
        // could light it.
        caster.Cell.HideAll();
    }

    //A skill usage will have to be done each click, as such, we will use bools to determine which behaviour a skill will do
    public void ActivatePreservation() 
    {
        // The taskbar and panel are disabled first so no second mode can be picked.
        // usePreservation is set before CombatTargetSelected, so anything that selection triggers
        // sees the chosen mode. mLastUser must already be set by an earlier use.
        CombatEngineTIO.Instance.DisableAllAbilitiesOnTaskBar();
        CombatEngineTIO.Instance.BalladeerBattleChords.SetActive(false);
        usePreservation = true;
        CombatEngineTIO.Instance.CombatTargetSelected(mLastUser.StageObject.Cell);
        mLastUser.StageObject.AbilityEffects0.SetActive(false);
        mLastUser.StageObject.AbilityEffects1.SetActive(true);
        mLastUser.StageObject.AbilityEffects2.SetActive(false);

        mLastUser.StageObject.Cell.HideAll();
        FModSounds.Instance.PlayOneShot(FModEvents.BattleChordsPreservation);
        GameObject.Find("Canvas/CombatUI/Skillbar").GetComponent<SkillbarUI>().HideHighlight();
    }

    public void ActivateDestruction()
    {
        // Mirrors ActivatePreservation, with the flag false, AbilityEffects0 shown and the
        // Destruction sound played.
        CombatEngineTIO.Instance.DisableAllAbilitiesOnTaskBar();
        CombatEngineTIO.Instance.BalladeerBattleChords.SetActive(false);
        usePreservation = false;
        CombatEngineTIO.Instance.CombatTargetSelected(mLastUser.StageObject.Cell);
        mLastUser.StageObject.AbilityEffects0.SetActive(true);
        mLastUser.StageObject.AbilityEffects1.SetActive(false);
        mLastUser.StageObject.AbilityEffects2.SetActive(false);

        mLastUser.StageObject.Cell.HideAll();
        FModSounds.Instance.PlayOneShot(FModEvents.BattleChordsDestruction);
        GameObject.Find("Canvas/CombatUI/Skillbar").GetComponent<SkillbarUI>().HideHighlight();
    }

    public override void PostInit()
    {
        base.PostInit();

        // Only (0,0) and (2,3) use the generic duration modifier. The code here tests the custom
        // slots (0,1), (1,0), (3,0) and (3,1).
        UpgradeData.GetUpgrade(0, 0).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_DURATION, 1);
        UpgradeData.GetUpgrade(0, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
        UpgradeData.GetUpgrade(1, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
        UpgradeData.GetUpgrade(1, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
        UpgradeData.GetUpgrade(1, 2).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
        UpgradeData.GetUpgrade(1, 3).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);

        UpgradeData.GetUpgrade(2, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
        UpgradeData.GetUpgrade(2, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
        UpgradeData.GetUpgrade(2, 2).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
        UpgradeData.GetUpgrade(2, 3).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_DURATION, 1);

        UpgradeData.GetUpgrade(3, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
        UpgradeData.GetUpgrade(3, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
    }

    public List<BuffBase> AddCellChords()
    {
        List<BuffBase> buffs = new List<BuffBase>();
        // The radius is 1 ring around the caster, or 2 with (3,0).
        List<Cell> cells = CombatEngineTIO.Instance.CellGrid.GetCellsInRange(mLastUser.StageObject.Cell, CheckForUpgrade(3, 0) ? 2 : 1);
        // The caster's own cell is dropped unless (0,1) is unlocked.
        if(!CheckForUpgrade(0,1)) cells.Remove(mLastUser.StageObject.Cell);
        foreach (Cell cell in cells)
        {
            // Only friendly units get buffs. A character already in the list is skipped, so nobody
            // is buffed twice in one call.
            if (cell.Unit != null && cell.Unit.CharacterClass.IsGoodGuy && buffs.FindAll(t => t.Character == cell.Unit.CharacterClass).Count == 0)
            {
                // With (3,1) and no uses left, both conditions hold, so each ally gets
                // Preservation and Destruction. The list then holds two entries for that ally.
                // Otherwise exactly one buff is added, matching usePreservation.
                if (usePreservation || (CheckForUpgrade(3, 1) && UsesRemaining == 0))
                {
                    BuffBalladeerPreservation b = new BuffBalladeerPreservation(cell.Unit.CharacterClass, this, 99);
                    cell.Unit.CharacterClass.AddBuff(b);
                    buffs.Add(b);
                }
                if (!usePreservation || (CheckForUpgrade(3, 1) && UsesRemaining == 0))
                {
                    BuffBalladeerDestruction b = new BuffBalladeerDestruction(cell.Unit.CharacterClass, this, 99);
                    cell.Unit.CharacterClass.AddBuff(b);
                    buffs.Add(b);
                }
            }
        }
        return buffs;
    }

    public override void PrepareDamage()
    {
        // The caster's buff lasts 2 plus the extra duration, so 3 turns with (0,0).
        mLastUser.AddBuff(new BuffBalladeerBattleChordUser(mLastUser, this, 2 + UpgradeData.GetAdditionalDuration(), usePreservation));
        if(CheckForUpgrade(1,0))
        {
            FModSounds.Instance.PlayOneShot(FModEvents.GuardAbility);//backline guard
            // (1,0) also gives the caster a 1-turn guard.
            Caster.AddBuff(new BuffGuard(Caster, null, 1, GuardSkill.GuardSkillDescription));
        }
        CombatEngineTIO.Instance.BalladeerBattleChords.SetActive(false);
    }

    public void BattleChordsEnded()
    {
        //nothing here since we're destroying prefabs
    }

    public override void DoSkill(BaseClass user, Cell cell, bool costsSpirit, float attackStrength)
    {
        // "DoAnimation" is resolved by name after a 0.1 second delay.
        base.DoSkill(user, cell, costsSpirit, attackStrength);
        SystemsManager.Instance.DelaySkillCall(this, "DoAnimation", 0.1f);
    }

    /// <summary>
    /// Left empty because each mode plays its own one-shot sound in its Activate method.
    /// </summary>
    public override void OnPlayAudio()
    {
    }
}
