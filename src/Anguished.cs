/*
 * Defines a dark melee demon enemy whose AI builds toward a self-destruct. Each swipe leaves a
 * corrupted tile on the target's cell, and these tiles are tracked so they can be destroyed when
 * the Anguished dies. Once Channel is chosen, ChannelStart sets IsChannelingNow, warns the
 * neighbouring hexes and ends the turn after a delay. On its next turn DoCombatAi offers only
 * EndSuffering, which damages every neighbour and then kills the Anguished itself.
 * InterruptCasting clears the flag, which returns the AI to its normal skill choices.
 */
using System.Collections.Generic;
using UnityEngine;

public class Anguished : EmpowerDemonEnemy
{
    public override FModEvents BasicWeaponSfx { get { return FModEvents.SquishyImpact; } }
    protected override bool CanShowViolentDeath { get { return false; } }

    /// <summary>
    /// Set by ChannelStart and cleared only by InterruptCasting; it switches DoCombatAi to
    /// EndSuffering and drives GetChannelingText.
    /// </summary>
    private bool IsChannelingNow;
    /// <summary>
    /// Corrupted-tile objects spawned by OnSwipe and destroyed in _OnDeath.
    /// </summary>
    private List<GameObject> TileEffects = new List<GameObject>();

    public Anguished()
    {
        mIsGoodGuy = false;
        Type = EnemyType.MELEE;
        MainDamageType = ResistType.DARK;

        WeaponAttack atk = new WeaponAttack("attack", this);
        atk.InitWeaponAttack(ResistType.DARK, "Corrupting Swipe", "I dunno", 1, 1, FModEvents.AnguishedSwipe, "", 1, Constants.AnimAttack0, OnSwipe);
        mSkills.Add(atk);
        AttackOfOpportunitySkill = atk;

        atk = new WeaponAttack("agony", this);
        atk.InitWeaponAttack(ResistType.DARK, "Face Of Agony", "", 1, 1, FModEvents.AnguishedAgony, "", 1, Constants.AnimAttack1, OnAgony);
        atk.CooldownRounds = 2;
        atk.ShowTargettingOnCell = false;
        mSkills.Add(atk);

        SimpleSkillWithCallback skill = new SimpleSkillWithCallback("Channel", this);
        skill.InitWeaponAttack(ResistType.DARK, "End The Suffering", "", 0, FModEvents.AnguishedEndSufferingStart, "", 1, Constants.AnimChannel0, ChannelStart, SkillTypeClassification.MELEE_DMG);
        skill.AnimationIsBool = true;
        skill.CanWeCrit = false;
        skill.ChannelTurnLength = 5;
        skill.ShowTargettingOnCell = false;
        mSkills.Add(skill);

        skill = new SimpleSkillWithCallback("EndSuffering", this);
        skill.InitWeaponAttack(ResistType.DARK, "End The Suffering", "", 0, FModEvents.AnguishedEndSufferingExplosion, "", 1, Constants.AnimAttack2, EndSufferingAttack, SkillTypeClassification.MELEE_DMG);
        // EndSuffering may target an empty cell because its damage comes from EndSufferingAttack
        // scanning all neighbours, not from the chosen target.
        skill.PreventMovement = true;
        skill.CanTargetEmptyCell = true;
        skill.CanWeCrit = false;
        skill.ShowTargettingOnCell = false;
        skill.MiscCB = EndSufferingMisc;
        mSkills.Add(skill);

        ClassName = "Anguished";
        ClassDescription = "<elementdark>Dark</elementdark> Demon";
        VoicePack = FModSounds.Instance.GetVoicePack(VoicePackName.DEMON0);
        PreferredCol = CombatPositionCol.FRONT;
    }

    /// <summary>
    /// Base death handling, including the empower handoff in EmpowerDemonEnemy, runs first and the
    /// tracked tiles are destroyed afterwards; the null check skips tiles already destroyed
    /// elsewhere, which Unity reports as null.
    /// </summary>
    protected override void _OnDeath() {
        base._OnDeath();
        for (int i = 0; i < TileEffects.Count; i++) {
            if (TileEffects[i] != null) {
                UnityEngine.Object.Destroy(TileEffects[i]);
            }
        }
        // The list is reset so a second call cannot try to destroy the same objects again.
        TileEffects = new List<GameObject>();
    }


    /// <summary>
    /// Swipe hit callback: places a corrupted tile under the target, parented to that cell and
    /// bound to it through OurCell, and records it for cleanup on death.
    /// </summary>
    public float OnSwipe(BaseClass target, bool didWeCrit, float damageDealt) {

        GameObject go = UnityEngine.Object.Instantiate(StageObject.EffectPrefabs[0], target.StageObject.Cell.transform.position, Quaternion.identity, target.StageObject.Cell.transform);
        go.GetComponent<CorruptedTile>().OurCell = target.StageObject.Cell;
        TileEffects.Add(go);

        return 0;
    }

    /// <summary>
    /// Taunts each neighbouring opponent of this unit's own cell with 1 as the debuff's last
    /// argument, whatever the skill's target was.
    /// </summary>
    public float OnAgony(BaseClass target, bool didWeCrit, float damageDealt) {

        foreach (Unit u in StageObject.Cell.GetNeighbourOpponents(true, StageObject.Cell)) {
            u.CharacterClass.AddDebuff (new DebuffTaunt(u.CharacterClass, this, 1));
        }

        return 0;
    }

    /// <summary>
    /// Clearing the flag after an interrupted cast sends DoCombatAi back to its normal skill list
    /// on the next turn.
    /// </summary>
    public override void InterruptCasting(List<ResistType> conditionsToRemove) {
        base.InterruptCasting(conditionsToRemove);
        IsChannelingNow = false;
    }

    /// <summary>
    /// The guard makes repeated calls during an active channel do nothing, so the warnings and the
    /// turn-ending coroutine start only once.
    /// </summary>
    public void ChannelStart( SimpleSkillWithCallback s, BaseClass caster, BaseClass target) {

        if (IsChannelingNow == false) {
            SetChanneledTargets();
            IsChannelingNow = true;
            SystemsManager.Instance.StartChildCoroutine (_startChannelEndTurn());
        }
    }

    /// <summary>
    /// Adds an attack warning on each valid neighbouring hex; EndSufferingAttack later damages
    /// these same cells.
    /// </summary>
    public override void SetChanneledTargets()
    {
        base.SetChanneledTargets();
        foreach (Cell c in StageObject.Cell.GetValidCellNeighbours()) {
            AddHexAttackWarning(c as MyHexagon);
        }
    }

    /// <summary>
    /// Waits 1.25 seconds and then ends this unit's turn, so starting the channel uses up the turn.
    /// </summary>
    IEnumerator<WaitForSeconds> _startChannelEndTurn() {
        yield return new WaitForSeconds (1.25f);
        CombatEngineTIO.Instance.GoToNextTurn (this, 0);
    }

    public void EndSufferingMisc( SimpleSkillWithCallback s, BaseClass caster, BaseClass target ) {
        // Moves the stage object to a fixed, far-away position.
        StageObject.transform.position = new Vector3(9999, 9999, 99999);
    }

    public override string GetChannelingText() {
        return (IsChannelingNow) ? "End of the Suffering\ninto Inevitable Death" : "";
    }

    /// <summary>
    /// Explosion: ends the channel animation, turns off the death animation, damages the unit on
    /// each valid neighbouring hex, deals 500 to each neighbouring obstacle and finally deals 9999
    /// to itself.
    /// </summary>
    public void EndSufferingAttack(SimpleSkillWithCallback s, BaseClass caster, BaseClass target ) {

        SetAnimBool(Constants.AnimChannel0, false, true);
        AllowDeathAnim = false;

        
        // Obstacles are gathered first and are damaged only after the neighbour scan finishes.
        List<CombatGridObstacle> obstacles = new List<CombatGridObstacle>();

        foreach (Cell c in StageObject.Cell.GetValidCellNeighbours()) {
            if (c.Unit != null) {
                // A cell that holds a unit is not checked for an obstacle; the unit's damage comes
                // from GetDamageAmount(this, 5).
                c.Unit.CharacterClass.TakeDamage (s, null, ResistType.DARK, s.GetDamageAmount (this, 5), this, false, false, true,false,false,true,false);
            } else if (c.OccupyingObject != null && c.OccupyingObject is CombatGridObstacle) {
                obstacles.Add(c.OccupyingObject as CombatGridObstacle);
            }
        }

        foreach (CombatGridObstacle obs in obstacles) {
            obs.TakeDamage(500, null);
        }

        // The self hit uses ResistType.NONE and passes no skill.
        TakeDamage (null, null, ResistType.NONE, 9999, this, false, false, false, false, false, true, false);
    }
    /// <summary>
    /// Channel is all or nothing: it scores 100 at or below 25% HP or when GetEnemies has exactly
    /// one entry, and 0 otherwise (for example, 30% HP with two enemies scores 0). Agony scores 5
    /// if any neighbouring opponent is under 65% HP and 0.7 otherwise; every other skill scores 1.
    /// </summary>
    public override float ConsiderTargetViabilityFromCell(BaseSkill skill, Cell cell, BaseClass target) {
        // Channel Skill
        if (skill.IdName == "Channel") {
            // If we are at a quarter health, or last enemy standing .. do it
            if (GetCurStatPercent (CharacterEnums.CharacterSubStats.HP) <= 0.25f || CombatEngineTIO.Instance.GetEnemies().Count == 1) {
                return 100;
            }
            return 0;
        }
        if (skill.IdName == "agony") {
            // If a neighbour is badly hurt, hit it
            foreach( Unit u in StageObject.Cell.GetNeighbourOpponents(false, StageObject.Cell)) {
                if (u.CharacterClass.GetCurStatPercent (CharacterEnums.CharacterSubStats.HP) < 0.65f) {
                    return 5;
                }
            }
            return 0.7f;
        }
        return 1.0f;
    }
    /// <summary>
    /// While channeling, only EndSuffering is offered, so the explosion follows the channel turn;
    /// otherwise Channel, agony and attack are offered with weights 0.9, 0.5 and 1.0.
    /// </summary>
    public override List<AiCombatDesire> DoCombatAi() {

        List<AiCombatDesire> desires = new List<AiCombatDesire>();

        if (IsChannelingNow) {
            AiCombatDesire channelSkillDesire = new AiCombatDesire (AiCombatDesireType.MeleeAttack, GetSkillById("EndSuffering"), 1.0f);
            desires.Add (channelSkillDesire);
        } else {
            desires.Add(new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("Channel"), (0.9f)));
            
            desires.Add(new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("agony"), (0.5f)));

            desires.Add(new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("attack"), (1.0f)));
        }

        return desires;
    }
}
