/*
 * Defines a demon enemy that corrupts tiles and casts two channel-then-release spells. Corrupting
 * Touch spawns a CorruptedTile on the struck cell, and the Subjugate and Alluring Darkness spells
 * will only target a unit standing on such a tile. Each channel callback sets the IsCharging flag,
 * and each release callback and InterruptCasting clear it. DoCombatAi and GetSkillToUseByType read
 * the flag to choose between starting and finishing a channel. The Temptress variant uses Alluring
 * Darkness; any other variant name uses Subjugate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Temptress : EmpowerDemonEnemy
  {
    /// <summary>
    /// True from a channel callback until the matching release or an interruption; while it is
    /// true, DoCombatAi offers only the release skill.
    /// </summary>
    private bool IsCharging;
    /// <summary>
    /// Written both by ConsiderTargetViabilityFromCell during scoring and by OnAlluringDarkness,
    /// which recomputes it from the caster's cell before using it.
    /// </summary>
    private Cell alluringDarknessCell;

    public override string VariantOfSameTypeName
    {
      get
      {
        return nameof (Temptress);
      }
    }

    public override FModEvents BasicWeaponSfx
    {
      get
      {
        return FModEvents.Count;
      }
    }

    protected override bool CanShowViolentDeath
    {
      get
      {
        return true;
      }
    }

    public Temptress()
    {
      this.mIsGoodGuy = false;
      this.Type = EnemyType.MELEE;
      this.CanBleed = true;
      this.RemoveFromTurnOrderOnDeath = false;
      this.MainDamageType = ResistType.PIERCING;
      this.VoicePack = FModSounds.Instance.GetVoicePack(VoicePackName.FEMALE0);
      WeaponAttack corruptingTouch = new WeaponAttack("CorruptingTouch", this);
      corruptingTouch.InitWeaponAttack(ResistType.SLASHING, "Corrupting Touch", "", 1f, 0.0f, FModEvents.TemptressCorruptingTouch, "", 3, "Attack0", new WeaponAttack.OnHitCallback(this.OnTouch), null);
      corruptingTouch.OnHitLandedSound = FModEvents.SliceBodyImpact;
      // Classified as ranged damage so it matches the RangeAttack desire that DoCombatAi adds
      // whenever no channel is active.
      corruptingTouch.CurrentSkillTypeClassification = SkillTypeClassification.RANGE_DMG;
      this.mSkills.Add(corruptingTouch);
      SimpleSkillWithCallback allureChannelSkill = new SimpleSkillWithCallback("AllureChannel", this);
      allureChannelSkill.InitWeaponAttack(ResistType.NONE, "Alluring Darkness", "", 0.0f, FModEvents.TemptressSubjugateLoop, "", 3, "Channel0", new SimpleSkillWithCallback.OnHitCallback(this.AllureChannel), SkillTypeClassification.SPELL_DEBUFF, null, 0.0f);
      allureChannelSkill.AnimationIsBool = true;
      allureChannelSkill.CooldownRounds = 3;
      allureChannelSkill.ChannelTurnLength = 5;
      allureChannelSkill.CanWeCrit = false;
      allureChannelSkill.ShowTargettingOnCell = allureChannelSkill.PanToTargetOnUse = false;
      allureChannelSkill.PreventMovement = true;
      this.mSkills.Add(allureChannelSkill);
      SimpleSkillWithCallback alluringDarknessSkill = new SimpleSkillWithCallback("AlluringDarkness", this);
      alluringDarknessSkill.InitWeaponAttack(ResistType.NONE, "Alluring Darkness", "", 0.0f, FModEvents.TemptressAlluringDarkness, "", 3, "Attack1", new SimpleSkillWithCallback.OnHitCallback(this.OnAlluringDarkness), SkillTypeClassification.SPELL_DEBUFF, null, 0.0f);
      // Shares the Subjugate test, so Alluring Darkness also needs a target that stands on a
      // corrupted tile.
      alluringDarknessSkill.AiTargetTestCallback = new BaseSkill.AiTargetTestCallbackDelegate(this.TestIfCanSubjugate);
      alluringDarknessSkill.ShowTargettingOnCell = alluringDarknessSkill.PanToTargetOnUse = false;
      alluringDarknessSkill.CanWeCrit = false;
      this.mSkills.Add(alluringDarknessSkill);
      // GetSkillToUseByType and DoCombatAi look up the ids "channelling" and "charm", so renaming
      // them breaks those lookups.
      SimpleSkillWithCallback subjugateChannelSkill = new SimpleSkillWithCallback("channelling", this);
      subjugateChannelSkill.InitWeaponAttack(ResistType.NONE, "Subjugate", "", 0.0f, FModEvents.TemptressSubjugateLoop, "", 3, "Channel0", new SimpleSkillWithCallback.OnHitCallback(this.SubjugateChannel), SkillTypeClassification.SPELL_DEBUFF, null, 0.0f);
      subjugateChannelSkill.AnimationIsBool = true;
      subjugateChannelSkill.CooldownRounds = 3;
      subjugateChannelSkill.AiTargetTestCallback = new BaseSkill.AiTargetTestCallbackDelegate(this.TestIfCanSubjugate);
      subjugateChannelSkill.ChannelTurnLength = 6;
      subjugateChannelSkill.CanWeCrit = false;
      subjugateChannelSkill.ShowTargettingOnCell = subjugateChannelSkill.PanToTargetOnUse = false;
      subjugateChannelSkill.PreventMovement = true;
      this.mSkills.Add(subjugateChannelSkill);
      SimpleSkillWithCallback subjugateSkill = new SimpleSkillWithCallback("charm", this);
      subjugateSkill.InitWeaponAttack(ResistType.NONE, "Subjugate", "", 0.0f, FModEvents.TemptressSubjugate, "", 99, "Attack2", new SimpleSkillWithCallback.OnHitCallback(this.SubjugateActivate), SkillTypeClassification.SPELL_DEBUFF, null, 0.0f);
      subjugateSkill.CanWeCrit = false;
      subjugateSkill.PreventMovement = true;
      // VoicePack must already be assigned above for this lookup to resolve.
      subjugateSkill.VoiceTrack = this.VoicePack.OnDealDamage1;
      subjugateSkill.ShowTargettingOnCell = subjugateSkill.PanToTargetOnUse = false;
      this.mSkills.Add(subjugateSkill);
      this.ClassName = this.VariantOfSameTypeName;
      this.ClassDescription = "<elementdark></elementdark>Demon";
      this.PreferredCol = CombatPositionCol.FRONT;
      this.BlockDodgeSoundEffect = FModEvents.DodgeSound;
      this.DeathCry = FModEvents.TemptressDeath;
    }

    public override bool CanDoAttackOfOpportunity
    {
      get
      {
        return false;
      }
    }

    public override void InterruptCasting(List<ResistType> conditionsToRemove)
    {
      // Clearing the flag after the base interruption makes the next AI turn start a new channel
      // instead of trying to release one.
      base.InterruptCasting(conditionsToRemove);
      this.IsCharging = false;
    }

    public bool TestIfCanSubjugate(BaseClass unit, BaseSkill skill)
    {
      // Rejects units that are immune to sleep or knockback, hold conditionImmunity, or are
      // unconscious, before the tile check runs.
      if (unit.AreWeImmune(ResistType.SLEEP) || unit.AreWeImmune(ResistType.KNOCKBACK) || unit.HasBuff("conditionImmunity") || !unit.IsConscious)
        return false;
      // Passes only when a CorruptedTile component exists somewhere under the unit's current cell
      // object.
      return unit.StageObject.Cell.GetComponentInChildren<CorruptedTile>() != null;
    }

    public void SubjugateChannel(
      SimpleSkillWithCallback s,
      BaseClass caster,
      BaseClass target)
    {
      // Only raises the flag; the release comes on a later AI turn, through the charm skill.
      this.IsCharging = true;
    }

    public void SubjugateActivate(
      SimpleSkillWithCallback s,
      BaseClass caster,
      BaseClass target)
    {
      // The charm is sourced from the caster. Afterwards the flag and the Channel0 animation bool,
      // which the channel held on, are both reset.
      target.AddDebuff(new DebuffCharm(target, caster, 2, 1f));
      this.IsCharging = false;
      this.SetAnimBool("Channel0", false, true);
    }

    public float OnTouch(BaseClass target, bool didWeCrit, float damageDealt)
    {
      // Spawns the first effect prefab parented to the target's cell and links the tile back to
      // that cell; TestIfCanSubjugate later finds this tile.
      UnityEngine.Object.Instantiate<GameObject>(this.StageObject.EffectPrefabs[0], target.StageObject.Cell.transform.position, Quaternion.identity, target.StageObject.Cell.transform).GetComponent<CorruptedTile>().OurCell = target.StageObject.Cell;
      return 0.0f;
    }

    public void AllureChannel(
      SimpleSkillWithCallback s,
      BaseClass caster,
      BaseClass target)
    {
      this.IsCharging = true;
    }

    public void OnAlluringDarkness(
      SimpleSkillWithCallback s,
      BaseClass caster,
      BaseClass target)
    {
      // The channel ends before the immunity check, so an immune target still uses it up without
      // being moved.
      this.IsCharging = false;
      this.SetAnimBool("Channel0", false, true);
      if (target.HasBuff("conditionImmunity"))
        return;
      // Picks the caster's neighbour cell farthest from enemies, pulls the target there and puts
      // it to sleep. It then corrupts that cell, so the target passes TestIfCanSubjugate
      // afterwards.
      this.alluringDarknessCell = caster.StageObject.Cell.GetNeighbourFarthestFromEnemy(false);
      target.StageObject.MoveToNewLocationGradually(this.alluringDarknessCell, 0.0f, false, false, 0.0f, 0);
      target.AddDebuff(new DebuffSleep(target, null, 2, "", 1f));
      UnityEngine.Object.Instantiate<GameObject>(this.StageObject.EffectPrefabs[0], this.alluringDarknessCell.transform.position, Quaternion.identity, this.alluringDarknessCell.transform).GetComponent<CorruptedTile>().OurCell = this.alluringDarknessCell;
    }

    public override BaseSkill GetSkillToUseByType(SkillTypeClassification skillType)
    {
      if (skillType == SkillTypeClassification.SPELL_DEBUFF)
      {
        // Every SPELL_DEBUFF request resolves to the Subjugate pair: charm while charging,
        // channelling otherwise. First would throw if an id were missing, but the constructor
        // registers both.
        if (this.IsCharging)
          return this.mSkills.First<BaseSkill>(d => d.IdName == "charm");
        return this.mSkills.First<BaseSkill>(d => d.IdName == "channelling");
      }
      return base.GetSkillToUseByType(skillType);
    }

    public override float ConsiderTargetViabilityFromCell(
      BaseSkill skill,
      Cell cell,
      BaseClass target)
    {
      // Channelling scores 1 only for a target on a corrupted tile, and 0 otherwise.
      if (skill.IdName == "channelling")
      {
        if (target.StageObject.Cell.GetComponentInChildren<CorruptedTile>() != null)
          return 1f;
        return 0.0f;
      }
      // Skills other than channelling and Alluring Darkness always score 1.
      if (!(skill.IdName == "AlluringDarkness"))
        return 1f;
      // For Alluring Darkness, the candidate cell must have a free neighbour farthest from
      // enemies. The result is cached in alluringDarknessCell.
      this.alluringDarknessCell = cell.GetNeighbourFarthestFromEnemy(false);
      if (this.alluringDarknessCell != null && !this.alluringDarknessCell.IsTaken)
        return 1f;
      return 0.0f;
    }

    public override List<AiCombatDesire> DoCombatAi()
    {
      List<AiCombatDesire> aiCombatDesireList = new List<AiCombatDesire>();
      if (this.IsCharging)
      {
        // While charging, a Temptress asks to release Alluring Darkness on a unit; other variants
        // ask for charm as a self-buff desire.
        if (this.VariantOfSameTypeName == "Temptress")
        {
          AiCombatDesire aiCombatDesire = new AiCombatDesire(AiCombatDesireType.DebuffUnit, this.GetSkillById("AlluringDarkness"), 1f);
          aiCombatDesireList.Add(aiCombatDesire);
        }
        else
        {
          AiCombatDesire aiCombatDesire = new AiCombatDesire(AiCombatDesireType.BuffSelf, this.GetSkillById("charm"), 1f);
          aiCombatDesireList.Add(aiCombatDesire);
        }
      }
      else
      {
        if (this.VariantOfSameTypeName == "Temptress")
        {
          AiCombatDesire aiCombatDesire = new AiCombatDesire(AiCombatDesireType.DebuffUnit, this.GetSkillById("AllureChannel"), 1f);
          aiCombatDesireList.Add(aiCombatDesire);
        }
        else if (PartyManager.Instance.GetCurrentAliveParty(false, true).Count > 1)
        {
          // Reached only when GetCurrentAliveParty(false, true) has more than one member, so with
          // one or none no Subjugate channel is started.
          AiCombatDesire aiCombatDesire = new AiCombatDesire(AiCombatDesireType.DebuffUnit, this.GetSkillById("channelling"), 1f);
          aiCombatDesireList.Add(aiCombatDesire);
        }
        // Corrupting Touch is offered on every turn without a channel, which keeps placing tiles
        // for the channels to use.
        aiCombatDesireList.Add(new AiCombatDesire(AiCombatDesireType.RangeAttack, this.GetSkillById("CorruptingTouch"), 1f));
      }
      return aiCombatDesireList;
    }
  }
