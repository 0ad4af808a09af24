using System.Collections.Generic;
using TIO.Quests;
using UnityEngine;

  /// <summary>
  /// Support soldier whose VariantOfSameTypeName decides which buffs DoCombatAi offers.
  /// </summary>
  public class HouseBannerman : ShieldWallSoldier
  {
    /// <summary>
    /// Set once RequestAid fires; used by other Hornblowers to decide whether they may summon.
    /// </summary>
    public bool HasSummoned;
    /// <summary>
    /// Read by other Hornblowers: a positive value on one of them stops this one from summoning.
    /// </summary>
    public int RoundsUntilSummon = 1;

    public override string VariantOfSameTypeName
    {
      get
      {
        return nameof (HouseBannerman);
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

    public override bool CanDoAttackOfOpportunity
    {
      get
      {
        return false;
      }
    }

    public HouseBannerman()
    {
      this.mIsGoodGuy = false;
      this.Type = EnemyType.MELEE;
      this.CanBleed = true;
      this.RemoveFromTurnOrderOnDeath = false;
      this.MainDamageType = ResistType.HOLY;
      SimpleSkillWithCallback simpleSkillWithCallback1 = new SimpleSkillWithCallback("Inspire", this);
      simpleSkillWithCallback1.InitWeaponAttack(ResistType.HOLY, "Inspire", "", 0.0f, FModEvents.BannermanAdvance, "", 1, "Attack0", new SimpleSkillWithCallback.OnHitCallback(this.OnInspire), SkillTypeClassification.SPELL_BUFF, (SimpleSkillWithCallback.OnCastCallback) null, 0.0f);
      simpleSkillWithCallback1.CanTargetSelf = false;
      simpleSkillWithCallback1.CanWeCrit = false;
      simpleSkillWithCallback1.CooldownRounds = 1;
      this.mSkills.Add((BaseSkill) simpleSkillWithCallback1);
      SimpleSkillWithCallback simpleSkillWithCallback2 = new SimpleSkillWithCallback("Protection", this);
      simpleSkillWithCallback2.InitWeaponAttack(ResistType.HOLY, "Protection", "", 0.0f, FModEvents.BannermanInspire, "", 1, "Attack1", new SimpleSkillWithCallback.OnHitCallback(this.OnProtection), SkillTypeClassification.SPELL_BUFF, (SimpleSkillWithCallback.OnCastCallback) null, 0.0f);
      simpleSkillWithCallback2.CooldownRounds = 1;
      simpleSkillWithCallback2.CanTargetSelf = false;
      simpleSkillWithCallback2.CanWeCrit = false;
      this.mSkills.Add((BaseSkill) simpleSkillWithCallback2);
      SimpleSkillWithCallback simpleSkillWithCallback3 = new SimpleSkillWithCallback("EnemySighted", this);
      simpleSkillWithCallback3.InitWeaponAttack(ResistType.HOLY, "Enemy Sighted", "", 0.0f, FModEvents.BannermanInspire, "", 1, "Attack0", new SimpleSkillWithCallback.OnHitCallback(this.OnSighted), SkillTypeClassification.SPELL_BUFF, (SimpleSkillWithCallback.OnCastCallback) null, 0.0f);
      simpleSkillWithCallback3.CooldownRounds = 1;
      simpleSkillWithCallback3.CanTargetSelf = false;
      simpleSkillWithCallback3.ShowTargettingOnCell = false;
      simpleSkillWithCallback3.CanWeCrit = false;
      this.mSkills.Add((BaseSkill) simpleSkillWithCallback3);
      SimpleSkillWithCallback simpleSkillWithCallback4 = new SimpleSkillWithCallback("RequestAid", this);
      simpleSkillWithCallback4.InitWeaponAttack(ResistType.DARK, "Request Aid", "", 0.0f, FModEvents.BannermanRequestAid, "", 99, "Attack2", new SimpleSkillWithCallback.OnHitCallback(this.OnRequestAid), SkillTypeClassification.SPELL_BUFF, (SimpleSkillWithCallback.OnCastCallback) null, 0.0f);
      simpleSkillWithCallback4.CanWeCrit = false;
      simpleSkillWithCallback4.CooldownRounds = 5;
      simpleSkillWithCallback4.ShowTargettingOnCell = false;
      this.mSkills.Add((BaseSkill) simpleSkillWithCallback4);
      this.ClassName = this.VariantOfSameTypeName;
      this.ClassDescription = "<elementdark></elementdark>Warrior";
      this.PreferredCol = CombatPositionCol.FRONT;
      this.BlockDodgeSoundEffect = FModEvents.DodgeSound;
      this.DeathCry = FModEvents.Count;
    }

    public void OnInspire(
      SimpleSkillWithCallback s,
      BaseClass caster,
      BaseClass target)
    {
      target.AddBuff((BuffBase) new BuffAttack(target, (BaseClass) null, 2, 1.5f));
    }

    public void OnProtection(
      SimpleSkillWithCallback s,
      BaseClass caster,
      BaseClass target)
    {
      // 240 overshield for variant 0 and 360 for any other variant, for 3 rounds.
      target.ApplyOvershield(3, 240f * ((int) this.Variant == 0 ? 1f : 1.5f), (BaseClass) this, false);
    }

    public void OnSighted(
      SimpleSkillWithCallback s,
      BaseClass caster,
      BaseClass target)
    {
      // Marks every good-guy unit within 3 cells of the caster for 3 rounds.
      foreach (Cell cell in CombatEngineTIO.Instance.CellGrid.GetCellsInRange(caster.StageObject.Cell, 3))
      {
        if ((Object) cell != (Object) null && (Object) cell.Unit != (Object) null && cell.Unit.CharacterClass.IsGoodGuy)
          cell.Unit.CharacterClass.AddDebuff((DebuffBase) new DebuffMarked(cell.Unit.CharacterClass, (BaseClass) null, 3));
      }
    }

    public void OnRequestAid(
      SimpleSkillWithCallback s,
      BaseClass caster,
      BaseClass target)
    {
      this.HasSummoned = true;
      caster.AddStatusText("Reinforcements incoming");
      string combatSpawnLocation;
      // Range(0, 4) with ints returns 0..3, so each of the four sides is equally likely.
      switch (UnityEngine.Random.Range(0, 4))
      {
        case 0:
          combatSpawnLocation = "left";
          break;
        case 1:
          combatSpawnLocation = "down";
          break;
        case 2:
          combatSpawnLocation = "up";
          break;
        default:
          combatSpawnLocation = "right";
          break;
      }
      // Range(0, 100) gives 0..99; values 50 or higher spawn a HouseKnight, so each type has a 50%
      // chance.
      QuestAndDialogueLoader.Instance.AddNpcDuringCombat(UnityEngine.Random.Range(0, 100) >= 50 ? "HouseKnight" : "HouseSkirmisher", combatSpawnLocation);
    }

    public override float ConsiderTargetViabilityFromCell(
      BaseSkill skill,
      Cell cell,
      BaseClass target)
    {
      // Banner-type units never buff each other; all other targets score equally.
      if (target.ClassName == "RebelBannerman" || target.ClassName == "HouseBannerman" || target.ClassName == "HouseHornblower")
        return 0.0f;
      return 1f;
    }

    public override List<AiCombatDesire> DoCombatAi()
    {
      List<AiCombatDesire> aiCombatDesireList = new List<AiCombatDesire>();
      bool flag = true;
      if (this.VariantOfSameTypeName == "HouseHornblower")
      {
        // Once an enemy has fallen, another Hornblower with RoundsUntilSummon above 0 blocks this
        // one from summoning.
        if (!this.HasSummoned && CombatEngineTIO.Instance.mDefeatedEnemiesInCurrentEncounter.Count > 0)
        {
          foreach (BaseEnemy enemy in CombatEngineTIO.Instance.GetEnemies())
          {
            if (enemy != this && enemy is HouseHornblower && (enemy as HouseHornblower).RoundsUntilSummon > 0)
            {
              flag = false;
              break;
            }
          }
        }
        aiCombatDesireList.Add(new AiCombatDesire(AiCombatDesireType.BuffUnit, this.GetSkillById("EnemySighted"), 1f));
        // Random value above 75, so RequestAid is offered on about 24% of turns when not blocked.
        if (flag && Random.Range(0, 100) > 75)
          aiCombatDesireList.Add(new AiCombatDesire(AiCombatDesireType.BuffUnit, this.GetSkillById("RequestAid"), 1f));
      }
      else
        aiCombatDesireList.Add(new AiCombatDesire(AiCombatDesireType.BuffUnit, this.GetSkillById("Protection"), 1f));
      if (this.VariantOfSameTypeName == "HouseBannerman" || this.VariantOfSameTypeName == "RebelBannerman")
        aiCombatDesireList.Add(new AiCombatDesire(AiCombatDesireType.BuffUnit, this.GetSkillById("Inspire"), 1f));
      return aiCombatDesireList;
    }
  }
