/*
 * Defines the Valkyrie player class: a piercing, offense-archetype character that blocks. Its
 * constructor sets sprite, voice, skill list, required starting skill and desired combat
 * positions. At the start of each combat it adds an overshield to itself after the base class's
 * start-of-combat logic. It has no class resists of its own and uses a fixed default face type.
 */
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;

public class Valkyrie : PlayerBaseClass
{
  public override Color ClassTextColor => Color.magenta;

  public override SexEnum PreferredSex => SexEnum.FEMALE;

  public override string DialoguePortrait => "valkyrie";

  /// <summary>
  /// Skills are added to mSkills in this order, basic weapon attack first.
  /// </summary>
  public Valkyrie()
  {
    this.EvasionType = EvasionType.BLOCK;
    Archetype = ClassArchetype.OFFENSE;
    MainDamageType = ResistType.PIERCING;
    mCharacterIdleResourceName = "Art/Actors/CharacterClasses/Valkyrie/valkSpriteSheet";
    mCharacterIdlePosOffset = new Vector2(0.0f, 0.0f);
    mCharacterIdleSize = new Vector2(128f, 128f);
    VoicePack = FModSounds.Instance.GetVoicePack(VoicePackName.FEMALE0);
    WeaponAttack weaponAttack = new WeaponAttack((BaseClass) this);
    // Piercing basic attack whose name and description come from localization keys.
    weaponAttack.InitWeaponAttack(ResistType.PIERCING, LocalizationManager.GetTranslation("tio_ValkyrieBasicAttackName"), LocalizationManager.GetTranslation("tio_ValkyrieBasicAttackDescription"), 1f, 0f);
    weaponAttack.OnHitLandedSound = FModEvents.ValkyrieAttackHit;
    mSkills.Add((BaseSkill) weaponAttack);
    PlayerSkill playerSkill = (PlayerSkill) new AbilityChampionsOrder(this);
    mSkills.Add((BaseSkill) playerSkill);
    playerSkill = (PlayerSkill) new AbilityAegis(this);
    mSkills.Add((BaseSkill) playerSkill);
    playerSkill = (PlayerSkill) new AbilityGuardianAngel(this);
    mSkills.Add((BaseSkill) playerSkill);
    playerSkill = (PlayerSkill) new AbilitySkewer(this);
    mSkills.Add((BaseSkill) playerSkill);
    playerSkill = (PlayerSkill) new AbilitySweepingSpear(this);
    mSkills.Add((BaseSkill) playerSkill);
    playerSkill = (PlayerSkill) new AbilityTakeFlight(this);
    mSkills.Add((BaseSkill) playerSkill);
    // Random.Range on ints excludes 100, so 51 to 99 (49%) forces ChampionsOrder and 0 to 50 (51%)
    // forces SweepingSpear.
    string str = Random.Range(0, 100) > 50 ? "ChampionsOrder" : "SweepingSpear";
    this.ForceRequiredSkillsAtCreation(new List<string>()
    {
      str
    });
    // Only x is overridden; y and z keep the base class's values.
    mCharacterSheetPosition = new Vector3(-5f, mCharacterSheetPosition.y, mCharacterSheetPosition.z);
    // Five desired positions, added in this list order.
    mDesiredCombatPositions.Add(new BaseClass.DesiredCombatPos(CombatPositionCol.FRONT, CombatPositionRow.TOP));
    mDesiredCombatPositions.Add(new BaseClass.DesiredCombatPos(CombatPositionCol.FRONT, CombatPositionRow.BOTTOM));
    mDesiredCombatPositions.Add(new BaseClass.DesiredCombatPos(CombatPositionCol.MIDDLE, CombatPositionRow.MIDDLE));
    mDesiredCombatPositions.Add(new BaseClass.DesiredCombatPos(CombatPositionCol.FRONT, CombatPositionRow.MIDDLE));
    mDesiredCombatPositions.Add(new BaseClass.DesiredCombatPos(CombatPositionCol.BACK, CombatPositionRow.TOP));
    DeathCry = FModEvents.FemaleTakeDamage0;
    ClassName = "Valkyrie";
    ClassDescription = LocalizationManager.GetTranslation("tio_ValkyrieClassDescription");
    PassiveDescription = "Passive - Vismyr's Protection\nThe Valkyrie is blessed by the Nurren God Vismyr with a small damage shield at the start of every combat encounter.";
  }

  /// <summary>
  /// A new empty list each call, so the class adds no resists.
  /// </summary>
  protected override System.Collections.Generic.List<ResistType> _GetClassResists()
  {
    return new System.Collections.Generic.List<ResistType>();
  }

  /// <summary>
  /// Base setup runs first, then the status text and overshield.
  /// </summary>
  public override void StartNewCombatEncounter()
  {
    base.StartNewCombatEncounter();
    this.AddStatusText("Vismyr's Protection");
    // Overshield values are fixed here; the character shields itself.
    this.ApplyOvershield(5, 70f, (BaseClass) this, true);
  }

  /// <summary>
  /// The face type is set before the base call so the base portrait setup uses it.
  /// </summary>
  protected override void SetDefaultPortrait()
  {
    this.PortraitFaceTypeId = "male2";
    base.SetDefaultPortrait();
  }
}
