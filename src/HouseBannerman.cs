/*
 * Defines a banner-carrying enemy that inherits the shield-wall passive and supplies four buff
 * skills, each wired to a callback that applies its effect. One class serves three variants.
 * DoCombatAi branches on the VariantOfSameTypeName string, which subclasses override. The
 * hornblower variant wants Enemy Sighted and sometimes Request Aid, the others want Protection,
 * and the two bannerman variants also want Inspire. HasSummoned and RoundsUntilSummon are read
 * across hornblowers on the field to decide whether reinforcements may be requested.
 */
using System.Collections.Generic;
using TIO.Quests;
using UnityEngine;

  public class HouseBannerman : ShieldWallSoldier
  {
    /// <summary>
    /// Set by OnRequestAid. While it is false and at least one enemy of this encounter has been
    /// defeated, DoCombatAi scans the other hornblowers before allowing a summon. Once it is true,
    /// that scan is skipped and summoning stays allowed.
    /// </summary>
    public bool HasSummoned;
    /// <summary>
    /// Read by other hornblowers' DoCombatAi: a value above zero here blocks their Request Aid
    /// desire whenever their scan runs.
    /// </summary>
    public int RoundsUntilSummon = 1;

    public override string VariantOfSameTypeName
    {
      get
      {
        // The returned name is compared as a string in DoCombatAi and copied into ClassName, so
        // subclasses change behaviour just by overriding this property.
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
      SimpleSkillWithCallback inspire = new SimpleSkillWithCallback("Inspire", this);
      inspire.InitWeaponAttack(ResistType.HOLY, "Inspire", "", 0.0f, FModEvents.BannermanAdvance, "", 1, "Attack0", new SimpleSkillWithCallback.OnHitCallback(this.OnInspire), SkillTypeClassification.SPELL_BUFF, null, 0.0f);
      inspire.CanTargetSelf = false;
      inspire.CanWeCrit = false;
      inspire.CooldownRounds = 1;
      this.mSkills.Add(inspire);
      SimpleSkillWithCallback protection = new SimpleSkillWithCallback("Protection", this);
      protection.InitWeaponAttack(ResistType.HOLY, "Protection", "", 0.0f, FModEvents.BannermanInspire, "", 1, "Attack1", new SimpleSkillWithCallback.OnHitCallback(this.OnProtection), SkillTypeClassification.SPELL_BUFF, null, 0.0f);
      protection.CooldownRounds = 1;
      protection.CanTargetSelf = false;
      protection.CanWeCrit = false;
      this.mSkills.Add(protection);
      SimpleSkillWithCallback enemySighted = new SimpleSkillWithCallback("EnemySighted", this);
      enemySighted.InitWeaponAttack(ResistType.HOLY, "Enemy Sighted", "", 0.0f, FModEvents.BannermanInspire, "", 1, "Attack0", new SimpleSkillWithCallback.OnHitCallback(this.OnSighted), SkillTypeClassification.SPELL_BUFF, null, 0.0f);
      enemySighted.CooldownRounds = 1;
      enemySighted.CanTargetSelf = false;
      enemySighted.ShowTargettingOnCell = false;
      enemySighted.CanWeCrit = false;
      this.mSkills.Add(enemySighted);
      SimpleSkillWithCallback requestAid = new SimpleSkillWithCallback("RequestAid", this);
      // Request Aid is wanted only in the hornblower branch of DoCombatAi, and its five-round
      // cooldown spaces out repeat summons.
      requestAid.InitWeaponAttack(ResistType.DARK, "Request Aid", "", 0.0f, FModEvents.BannermanRequestAid, "", 99, "Attack2", new SimpleSkillWithCallback.OnHitCallback(this.OnRequestAid), SkillTypeClassification.SPELL_BUFF, null, 0.0f);
      requestAid.CanWeCrit = false;
      requestAid.CooldownRounds = 5;
      requestAid.ShowTargettingOnCell = false;
      this.mSkills.Add(requestAid);
      // The virtual call returns the subclass's constant, so each variant's ClassName matches the
      // names ConsiderTargetViabilityFromCell filters on.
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
      target.AddBuff(new BuffAttack(target, null, 2, 1.5f));
    }

    public void OnProtection(
      SimpleSkillWithCallback s,
      BaseClass caster,
      BaseClass target)
    {
      // The shield amount is 240 for Variant 0 and 240 × 1.5 = 360 for any other variant; the 3
      // and the caster are passed through to ApplyOvershield.
      target.ApplyOvershield(3, 240f * ((int) this.Variant == 0 ? 1f : 1.5f), this, false);
    }

    public void OnSighted(
      SimpleSkillWithCallback s,
      BaseClass caster,
      BaseClass target)
    {
      // Ignores the chosen target. Every cell within range 3 of the caster is checked, null or
      // empty cells are skipped, and only units whose IsGoodGuy is true get DebuffMarked; this
      // enemy sets mIsGoodGuy to false.
      foreach (Cell cell in CombatEngineTIO.Instance.CellGrid.GetCellsInRange(caster.StageObject.Cell, 3))
      {
        if (cell != null && cell.Unit != null && cell.Unit.CharacterClass.IsGoodGuy)
          cell.Unit.CharacterClass.AddDebuff(new DebuffMarked(cell.Unit.CharacterClass, null, 3));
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
      // Integer Random.Range excludes its upper bound, so 0 to 3 are drawn with equal odds, and 3
      // falls through to the default, "right".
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
      // Range(0, 100) yields 0 to 99; values 50 to 99 pick HouseKnight, so the two unit types are
      // equally likely.
      QuestAndDialogueLoader.Instance.AddNpcDuringCombat(UnityEngine.Random.Range(0, 100) >= 50 ? "HouseKnight" : "HouseSkirmisher", combatSpawnLocation);
    }

    public override float ConsiderTargetViabilityFromCell(
      BaseSkill skill,
      Cell cell,
      BaseClass target)
    {
      // A target named as a bannerman or hornblower scores 0 for every skill, so these buffs land
      // on other allies; any other target scores 1.
      if (target.ClassName == "RebelBannerman" || target.ClassName == "HouseBannerman" || target.ClassName == "HouseHornblower")
        return 0.0f;
      return 1f;
    }

    public override List<AiCombatDesire> DoCombatAi()
    {
      List<AiCombatDesire> aiCombatDesireList = new List<AiCombatDesire>();
      bool canSummon = true;
      if (this.VariantOfSameTypeName == "HouseHornblower")
      {
        // The blocking scan runs only before this unit has summoned and after at least one enemy
        // in the encounter has fallen; otherwise canSummon stays true.
        if (!this.HasSummoned && CombatEngineTIO.Instance.mDefeatedEnemiesInCurrentEncounter.Count > 0)
        {
          foreach (BaseEnemy enemy in CombatEngineTIO.Instance.GetEnemies())
          {
            if (enemy != this && enemy is HouseHornblower && (enemy as HouseHornblower).RoundsUntilSummon > 0)
            {
              canSummon = false;
              break;
            }
          }
        }
        aiCombatDesireList.Add(new AiCombatDesire(AiCombatDesireType.BuffUnit, this.GetSkillById("EnemySighted"), 1f));
        // Only values 76 to 99 pass, so Request Aid is added on about 24 of every 100 turns on
        // which it is allowed.
        if (canSummon && Random.Range(0, 100) > 75)
          aiCombatDesireList.Add(new AiCombatDesire(AiCombatDesireType.BuffUnit, this.GetSkillById("RequestAid"), 1f));
      }
      else
        aiCombatDesireList.Add(new AiCombatDesire(AiCombatDesireType.BuffUnit, this.GetSkillById("Protection"), 1f));
      // The hornblower variant fails this check, so it never wants Inspire.
      if (this.VariantOfSameTypeName == "HouseBannerman" || this.VariantOfSameTypeName == "RebelBannerman")
        aiCombatDesireList.Add(new AiCombatDesire(AiCombatDesireType.BuffUnit, this.GetSkillById("Inspire"), 1f));
      return aiCombatDesireList;
    }
  }
