/*
 * A fire-based front-line character class. The constructor sets class data, a fire basic attack,
 * six abilities, desired positions, voice and a random forced starting skill. Its passive counts
 * adjacent burning units and fire tiles. That count scales basic-attack damage by 5% each through
 * the melee hit callback, and it is rebuilt as a buff at turn start, after moving and at end of
 * turn.
 */
using I2.Loc;
using System.Collections.Generic;
using UnityEngine;

public class Pyrolancer : PlayerBaseClass {

  public override Color ClassTextColor {
    get {
      return Color.red;
    }
  }

  public override SexEnum PreferredSex {
    get {
      return SexEnum.MALE;
    }
  }

  public override bool CanBeBurnedByFireTiles() {
    // Fire tiles stop burning this class once Wildfire's CheckForUpgrade(2, 3) is true.
    return !(this.GetSkillById("Wildfire") as PlayerSkill).CheckForUpgrade(2, 3);
  }

  public override string DialoguePortrait {
    get {
      return "pyrolancer";
    }
  }

  public Pyrolancer()  {
    this.EvasionType = global::EvasionType.BLOCK;
    this.Archetype = ClassArchetype.OFFENSE;
    this.MainDamageType = ResistType.FIRE;
    this.mCharacterIdleResourceName = "Art/Actors/CharacterClasses/Pyrolancer/pyrolancerImage";
    this.mCharacterIdlePosOffset = new Vector2(42f, 0f);
    this.mCharacterIdleSize = new Vector2(178f, 134f);

    WeaponAttack weaponAttack =
        new WeaponAttack("pyrolancerBasicAttack", this);

    weaponAttack.InitWeaponAttack(
        ResistType.FIRE,
        LocalizationManager.GetTranslation("tio_PyrolancerBasicAttackName"),
        LocalizationManager
            .GetTranslation("tio_PyrolancerBasicAttackDescription"),
        1f,
        0f,
        FModEvents.PyrolancerBasicAttack,
        null,
        1,
        "Attack0",
        null,
        OnMeleeHitCallback);
    weaponAttack.OnHitLandedSound = FModEvents.SwordImpale;
    this.mSkills.Add(weaponAttack);
    PlayerSkill playerSkill = new AbilityBlazingLance(this);
    this.mSkills.Add(playerSkill);
    playerSkill = new AbilityPyromania(this);
    this.mSkills.Add(playerSkill);
    playerSkill = new AbilityWildfire(this);
    this.mSkills.Add(playerSkill);
    playerSkill = new AbilityReturnToCinder(this);
    this.mSkills.Add(playerSkill);
    playerSkill = new AbilityCrossfire(this);
    this.mSkills.Add(playerSkill);
    playerSkill = new AbilityInfernalPillar(this);
    this.mSkills.Add(playerSkill);

    this.mWeaponType = WeaponType.Lance;

    this.mDesiredCombatPositions.Add(new BaseClass.DesiredCombatPos(CombatPositionCol.FRONT, CombatPositionRow.TOP));
    this.mDesiredCombatPositions.Add(new BaseClass.DesiredCombatPos(CombatPositionCol.FRONT, CombatPositionRow.BOTTOM));
    this.mDesiredCombatPositions.Add(new BaseClass.DesiredCombatPos(CombatPositionCol.MIDDLE, CombatPositionRow.MIDDLE));
    this.mDesiredCombatPositions.Add(new BaseClass.DesiredCombatPos(CombatPositionCol.FRONT, CombatPositionRow.MIDDLE));
    this.mDesiredCombatPositions.Add(new BaseClass.DesiredCombatPos(CombatPositionCol.BACK, CombatPositionRow.TOP));

    this.DeathCry = FModEvents.MaleDeaths;
    this.VoicePack =
        FModSounds.Instance.GetVoicePack(VoicePackName.MALE1);

    this.ClassName = "Pyrolancer";
    this.ClassDescription = LocalizationManager.GetTranslation("tio_PyrolancerClassDescription");
    this.PassiveDescription = "Passive - Fuelled by Fire\nStanding next to a Burning enemy or cell increases Attack Power by 5% per stack";

    // Values 51-99 pass, so BlazingLance is forced 49% of the time and InfernalPillar 51%. This is
    // set here, before Init reads it.
    var forcedSkill = (Random.Range(0, 100) > 50) ? "BlazingLance" : "InfernalPillar";

    this.ForceRequiredSkillsAtCreation(new List<string>{forcedSkill});
  }

  private float OnMeleeHitCallback(BaseClass target, bool didWeCrit, float damageDealt)
  {
      // Fire is cast on the target's cell only when the whole unit, stage object and cell chain
      // exists. The damage scaling below applies either way.
      if (target != null && target.StageObject != null && target.StageObject.Cell != null)
      {
          EventManager.Instance.TriggerCastElementTypeOnCell(target.StageObject.Cell, ElementType.FIRE);
      }
      // Example: two passive stacks return damageDealt * 1.1.
      return damageDealt * this.GetBurningMultiplier();
  }

  public override bool StartCombatTurn() {
    var result = base.StartCombatTurn();
    // A fresh buff replaces the old one by UniqueNameId, so stacks never build up across
    // refreshes. It is only added while its Value is positive.
    var fffObj = new BuffFuelledByFire(this);
    this.RemoveBuff(fffObj.UniqueNameId);
    if (fffObj.Value > 0) {
      AddBuff(fffObj);
    }
    return result;
  }

  public override void StoppedMoving() {
    // Refreshed before the base handling, whereas StartCombatTurn refreshes after its base call.
    var fffObj = new BuffFuelledByFire(this);
    this.RemoveBuff(fffObj.UniqueNameId);
    if (fffObj.Value > 0) {
      AddBuff(fffObj);
    }
    base.StoppedMoving();
  }

  public override void EndOfTurn() {
    var fffObj = new BuffFuelledByFire(this);
    this.RemoveBuff(fffObj.UniqueNameId);
    if (fffObj.Value > 0) {
      AddBuff(fffObj);
    }
    base.EndOfTurn();
  }

  public float GetBurningMultiplier() {
    var passiveCount = GetPassiveCount();
    // Example: 3 stacks give 1 + 0.15 = 1.15.
    float damageBonus = passiveCount * .05f;
    return 1f + damageBonus;
  }

  public float GetPassiveCount() {
    float passiveCount = 0f;
    try {
      // Each neighbour adds at most one stack. An occupied cell counts only if its unit has a BURN
      // debuff, and an empty cell counts if any FireOnTile effect sits on it.
      var neighbours = StageObject.Cell.GetValidCellNeighbours();
      foreach (var neigh in neighbours) {
        if (neigh.Unit != null) {
          if (neigh.Unit.CharacterClass.HasDebuff(ResistType.BURN)) {
            passiveCount++;
          }
        } else {
          foreach (var et in CombatEngineTIO.Instance.EffectedTiles) {
            if (et.OurCell == neigh && et is FireOnTile) {
              passiveCount++;
              break;
            }
          }
        }
      }
    }
    catch (System.Exception ex) {
      Debug.LogError("PassiveCountError::" + ex.Message);
    }
    return passiveCount;
  }

  protected override List<ResistType> _GetClassResists() {
    // This class has no class resists.
    return new List<ResistType>();
  }

  protected override void SetDefaultPortrait() {
    // The face id is set before the base call, which applies the default portrait.
    this.PortraitFaceTypeId = "male1";
    base.SetDefaultPortrait();
  }
}
