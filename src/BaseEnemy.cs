using System;
using System.Collections;
using System.Collections.Generic;
using TinyTween;
using UnityEngine;

/// <summary>
/// Base for all enemies: scales stats from per-class config by variant, difficulty and boss status,
/// hands out random traits, and drives per-turn passives and AI skill picking.
/// </summary>
public class BaseEnemy : BaseClass
{
  public EnemyVariantType Variant;

  public float PointWorthFinal;

  public bool IsBoss;

  public bool IsNormalMobTurnedBoss;

  /// <summary>
  /// GiveImmunityTrait draws only from ImmunityTraits; ResistTraits feeds the general random trait
  /// pools instead.
  /// </summary>
  public static CharacterTrait[] ResistTraits = new CharacterTrait[]
  {
    CharacterTrait.FireBane,
    CharacterTrait.FrostBane,
    CharacterTrait.HolyBane,
    CharacterTrait.LightningBane,
    CharacterTrait.PiercingBane,
    CharacterTrait.CrushingBane
  };

  public static CharacterTrait[] ImmunityTraits = new CharacterTrait[]
  {
    CharacterTrait.Immovable,
    CharacterTrait.StaggerImmune,
    CharacterTrait.BleedImmune,
    CharacterTrait.StunImmune,
    CharacterTrait.SleepImmune,
    CharacterTrait.FreezeImmune,
    CharacterTrait.BurnImmune,
    CharacterTrait.WeakenImmune,
    CharacterTrait.FearImmune,
    CharacterTrait.BlindImmune,
    CharacterTrait.TauntImmune,
    CharacterTrait.SlowImmune,
    CharacterTrait.RootImmune,
    CharacterTrait.MarkImmune
  };

  public static CharacterTrait[] BaseStatsTraits = new CharacterTrait[]
  {
    CharacterTrait.Fortitude,
    CharacterTrait.Lethal,
    CharacterTrait.Giant,
    CharacterTrait.Reckless,
    CharacterTrait.Evasive,
    CharacterTrait.Hasty,
    CharacterTrait.ShortStature,
    CharacterTrait.Marathoner
  };

  public static CharacterTrait[] BuffTraits = new CharacterTrait[]
  {
    CharacterTrait.ShieldBlessing,
    CharacterTrait.PowerBlessing,
    CharacterTrait.CriticalBlessing,
    CharacterTrait.DefenseBlessing,
    CharacterTrait.EvasionBlessing
  };

  public static CharacterTrait[] InflictConditionTraits = new CharacterTrait[]
  {
    CharacterTrait.GrieviousStrikes,
    CharacterTrait.ArmorBreaker,
    CharacterTrait.BleedingStrikes,
    CharacterTrait.WeakeningStrikes,
    CharacterTrait.StaggeringStrikes
  };

  public static CharacterTrait[] UniqueTraits = new CharacterTrait[]
  {
    CharacterTrait.KeenEye,
    CharacterTrait.CorneredBeast,
    CharacterTrait.SurvivalInstinct,
    CharacterTrait.Executioner,
    CharacterTrait.Backstabber,
    CharacterTrait.EyeForAnEye,
    CharacterTrait.BurdenOfPower,
    CharacterTrait.KillerInstinct,
    CharacterTrait.GiantSlayer,
    CharacterTrait.Healer,
    CharacterTrait.Duelist,
    CharacterTrait.Regeneration,
    CharacterTrait.AdrenalineRush,
    CharacterTrait.LifeDrain,
    CharacterTrait.Enrage,
    CharacterTrait.LastChance,
    CharacterTrait.TacticalRetreat,
    CharacterTrait.Rampup
  };

  /// <summary>
  /// Stays true while any boss death sequence runs, and is cleared only when that coroutine
  /// finishes.
  /// </summary>
  public static bool DRAMATIC_DEATH_PLAYING = false;

  protected List<CharacterPassiveDetails> Passives = new List<CharacterPassiveDetails>();

  public List<string> Drops = new List<string>();

  public List<EnemyGroupClassification> GroupClassifications = new List<EnemyGroupClassification>();

  /// <summary>
  /// Refilled from mSkills at each StartCombatTurn; GetSkillToUseByType removes each skill it
  /// draws, so a skill is offered at most once per round.
  /// </summary>
  private List<BaseSkill> mSkillsToConsiderForCurrentRound = new List<BaseSkill>();

  public float POWER_MODIFIER_OVERRIDE = 1f;

  public string DataSubCategory = "";

  public List<string> ItemIdToDrop = new List<string>();

  /// <summary>
  /// Only written by subclasses in the code shown; the Volatile passive counts with VarNum instead.
  /// </summary>
  protected int VolatileStacks;

  public CellToConsider ForceMoveToThisCell;

  public bool SkipNextMovementPhase;

  public EnemyType Type { get; protected set; }

  public virtual string VariantOfSameTypeName => ClassName;

  public override string ClassNameDisplay
  {
    get
    {
      return mClassNameDisplay;
    }
    set => mClassNameDisplay = value;
  }

  public virtual string GetChannelingText() => "";

  public override bool ShouldAiIgnoreThisTarget() => false;

  public override int[] CombatPos => CombatEngineTIO.Instance.GetEnemyCombatPos(UNIQUE_ID);

  /// <summary>
  /// Returns true for any skill without a straight-line requirement. Otherwise it walks up to
  /// skill.Range cells from c toward the target and fails on leaving the grid. For example, with
  /// Range 3 the target must be one of the next three cells in that direction.
  /// </summary>
  public virtual bool IsCellViableToAttack(Cell c, BaseSkill skill, BaseClass target)
  {
    if (!skill.RequiresStraightLine)
      return true;
    if (target == null)
      return false;
    HexDirection hexDirection = Hexagon.GetHexDirection(c, target.StageObject.Cell);
    Cell celInDirection = c;
    for (int index = 0; index < skill.Range; ++index)
    {
      celInDirection = celInDirection.GetCelInDirection(hexDirection);
      if ((UnityEngine.Object) celInDirection == (UnityEngine.Object) null || !celInDirection.ValidHexInCombat)
        return false;
      if ((UnityEngine.Object) celInDirection.Unit == (UnityEngine.Object) target.StageObject)
        return true;
    }
    return false;
  }

  public override string ResourceObject => SystemsManager.Instance.ENEMY_PREFAB_FOLDER + DataSubCategory + ClassName + "/" + ClassName + ".prefab";

  public override string PortraitObject => SystemsManager.Instance.DATA_ENEMY_FOLDER + ClassName + "/" + ClassName;

  public override string TurnOrderPotrait => SystemsManager.Instance.DATA_ENEMY_FOLDER + ClassName + "/" + ClassName;

  protected override void SetDefaultPortrait()
  {
  }

  public virtual void HandlePassiveCallback(CharacterPassiveDetails passive)
  {
  }

  /// <summary>
  /// Removing by index shifts every later skill down one, so indices held elsewhere become stale.
  /// </summary>
  public void CarefullyRemoveSkillWARNING(int indexToRemove)
  {
    this.mSkills.RemoveAt(indexToRemove);
  }

  public BaseEnemy() => this.PreferredCol = CombatPositionCol.FRONT;

  /// <summary>
  /// Builds the base value of a sub-stat from the first entry of this class's config arrays.
  /// ClassName must be a key in CharacterConfig, or the lookup throws.
  /// </summary>
  public override float GetSubStatValBasedOn(CharacterEnums.CharacterSubStats subStat, float value)
  {
    CharacterConfigJson characterConfigJson = DynamicDataManager.Instance.CharacterConfig[this.ClassName];
    switch (subStat)
    {
      case CharacterEnums.CharacterSubStats.ACCURACY:
        return 100f;
      case CharacterEnums.CharacterSubStats.ATK:
        // Normal mobs scale by dungeon difficulty, indexed difficulty minus 1, and a difficulty
        // below 1 falls back to 1x. Elite and Veteran use flat config multipliers instead.
        float num1 = 1f;
        switch (this.Variant)
        {
          case EnemyVariantType.Normal:
            num1 = PartyManager.Instance.CurrentDungeonDifficulty < 1 ? 1f : DynamicDataManager.Instance.MiscConfigData.NormalMobAtk[PartyManager.Instance.CurrentDungeonDifficulty - 1];
            break;
          case EnemyVariantType.Elite:
            num1 = DynamicDataManager.Instance.MiscConfigData.EliteAtkMod;
            break;
          case EnemyVariantType.Veteran:
            num1 = DynamicDataManager.Instance.MiscConfigData.VeteranAtkMod;
            break;
        }
        // The boss table is skipped below difficulty 1, like the normal-mob fallback.
        if (this.IsBoss && PartyManager.Instance.CurrentDungeonDifficulty >= 1)
          num1 *= DynamicDataManager.Instance.MiscConfigData.BossStatScaling[PartyManager.Instance.CurrentDungeonDifficulty - 1];
        if (this.IsNormalMobTurnedBoss)
          num1 *= 1.35f;
        // Example: Power 10, num1 1.62, EnemyAttackPower 1, override 1 gives 16.2.
        return characterConfigJson.Power[0] * num1 * SystemsManager.Instance.DifficultyOptions.EnemyAttackPower * this.POWER_MODIFIER_OVERRIDE;
      case CharacterEnums.CharacterSubStats.MENDING:
        // Mending and DEF mods are additive, unlike the multiplicative ATK mods.
        float num2 = 0.0f;
        switch (this.Variant)
        {
          case EnemyVariantType.Normal:
            break;
          case EnemyVariantType.Elite:
            num2 = DynamicDataManager.Instance.MiscConfigData.EliteMendingMod;
            break;
          case EnemyVariantType.Veteran:
            num2 = DynamicDataManager.Instance.MiscConfigData.VeteranMendingMod;
            break;
        }
        if (this.IsNormalMobTurnedBoss)
          num2 += 25f;
        return characterConfigJson.Mending[0] + num2;
      case CharacterEnums.CharacterSubStats.CRIT_CHANCE:
        // Crit is forced to 100 only before the first round of combat while the ENRAGED_FOES time
        // mod is active. Otherwise, with easing enabled, crit drops to 20% of config: 25 becomes
        // 5.
        return GameSceneManager.Instance.CurrentWorldState != WorldState.DUNGEON || CombatEngineTIO.Instance.NumRounds != 0 || !TioDungeons.Instance.MapManager.DungeonTime.HasTimeMod(TimePartyModEnum.ENRAGED_FOES) ? (!SystemsManager.Instance.DifficultyOptions.IsEasingEnabled ? characterConfigJson.CriticalChance[0] : characterConfigJson.CriticalChance[0] * 0.2f) : 100f;
      case CharacterEnums.CharacterSubStats.CRIT_DAMAGE:
        // Both branches give 1, so crit damage is always 1.5x.
        float num3 = this.Variant == EnemyVariantType.Elite ? 1f : 1f;
        return 1.5f * num3;
      case CharacterEnums.CharacterSubStats.DEF:
        float num4 = 0.0f;
        switch (this.Variant)
        {
          case EnemyVariantType.Normal:
            num4 = PartyManager.Instance.CurrentDungeonDifficulty < 1 ? 0.0f : DynamicDataManager.Instance.MiscConfigData.NormalMobDef[PartyManager.Instance.CurrentDungeonDifficulty - 1];
            break;
          case EnemyVariantType.Elite:
            num4 = DynamicDataManager.Instance.MiscConfigData.EliteDefMod;
            break;
          case EnemyVariantType.Veteran:
            num4 = DynamicDataManager.Instance.MiscConfigData.VeteranDefMod;
            break;
        }
        return characterConfigJson.Defense[0] + num4;
      case CharacterEnums.CharacterSubStats.EVA:
        switch (SystemsManager.Instance.DifficultyOptions.DifficultyPreset)
        {
          case DifficultyPresetEnum.Adventurer:
            return characterConfigJson.Evasion[0] - 10;
          case DifficultyPresetEnum.Mercenary:
            return characterConfigJson.Evasion[0] - 10;
          case DifficultyPresetEnum.BattleHardened:
            return characterConfigJson.Evasion[0] - 5;
          default:
            return characterConfigJson.Evasion[0];
        }
      case CharacterEnums.CharacterSubStats.PER:
        return 0.2f;
      case CharacterEnums.CharacterSubStats.HP:
        return characterConfigJson.Health[0];
      case CharacterEnums.CharacterSubStats.SPD:
        return value;
      default:
        return 0.0f;
    }
  }

  protected override void _OnDeath()
  {
    // Runs before base._OnDeath, so the last-dead check sees the enemy before base death handling.
    CombatEngineTIO.Instance.DoCheckForLastDeadEvent(this);
    base._OnDeath();
    AchievementManager.Instance.KillEnemy(this);
  }

  protected override bool CanShowViolentDeath => false;

  public override void Init(
    bool isLoadedFromFile,
    string firstName = "",
    string lastName = "",
    int age = -1,
    bool isCodex = false)
  {
    base.Init(isLoadedFromFile, firstName, lastName, age, isCodex);
    // The lists are copied, so changes per instance don't alter the shared config arrays.
    this.ItemIdToDrop = new List<string>((IEnumerable<string>) DynamicDataManager.Instance.CharacterConfig[this.ClassName].ResourceDrop);
    this.IsBoss = DynamicDataManager.Instance.CharacterConfig[this.ClassName].IsBoss;
    this.Drops = new List<string>((IEnumerable<string>) DynamicDataManager.Instance.CharacterConfig[this.ClassName].Drops);
    this.CharacterInfo.FirstName = this.ClassNameDisplay;
    this.HasAlternativePalettes = false;
    if (!isCodex)
      CodexDatabase.Instance.SetEntryVisible(this.ClassName, true, false);
    // Starts at full HP. The shrine reward then rescales non-bosses: a value of 0.8 on 100 max HP
    // gives 80.
    this.GetSubStat(CharacterEnums.CharacterSubStats.HP).BaseValue = this.GetSubStat(CharacterEnums.CharacterSubStats.HP).GetMaxHP();
    if (PartyManager.Instance.HasShrineReward(ShrineReward.enemyHealthReduced) && !this.IsBoss)
      this.GetSubStat(CharacterEnums.CharacterSubStats.HP).BaseValue = (float) this.GetMaxSubStat(CharacterEnums.CharacterSubStats.HP) * PartyManager.Instance.ShrineRewardValue(ShrineReward.enemyHealthReduced);
    // The matching unsubscribe is in ShutdownStageObjects. Without it, the event would keep this
    // enemy alive and call it after teardown.
    EventManager.Instance.OnEnterCombatCellEvent += new EventManager.EnterCombatCell(this.Instance_OnEnterCombatCellEventBaseEnemy);
  }

  /// <summary>
  /// Also raises ATK by 1.35x and Mending by 25 via GetSubStatValBasedOn.
  /// </summary>
  public void MakeNonBossIntoBossTypeEnemy()
  {
    this.IsBoss = true;
    this.IsNormalMobTurnedBoss = true;
  }

  public override void ShutdownStageObjects()
  {
    EventManager.Instance.OnEnterCombatCellEvent -= new EventManager.EnterCombatCell(this.Instance_OnEnterCombatCellEventBaseEnemy);
    base.ShutdownStageObjects();
  }

  public void ForceNextMovementToCell(CellToConsider cell) => this.ForceMoveToThisCell = cell;

  /// <summary>
  /// Indexed by difficulty minus 1, so DungeonDifficulty must be 1 or more. CeilToInt rounds up:
  /// 4.2 XP becomes 5.
  /// </summary>
  public int GetXpWorth() => Mathf.CeilToInt(this.PointWorthFinal * DynamicDataManager.Instance.MiscConfigData.XpMultiplier[TioDungeons.Instance.DungeonDifficulty - 1]);

  public override void StartNewCombatEncounter() => base.StartNewCombatEncounter();

  public CombatPositionCol PreferredCol { get; set; }

  /// <summary>
  /// Picks a random ready skill of the type and consumes it for this round even when the range
  /// check then rejects it, so a rejected skill is not retried this round. Returns null when
  /// nothing fits.
  /// </summary>
  public virtual BaseSkill GetSkillToUseByType(SkillTypeClassification skillType)
  {
    List<BaseSkill> list = this.mSkillsToConsiderForCurrentRound.FindAll((Predicate<BaseSkill>) (c => c.CurrentSkillTypeClassification == skillType && c.RoundsTillUsable == 0));
    if (list.Count == 0)
      return (BaseSkill) null;
    BaseSkill toUse = list[UnityEngine.Random.Range(0, list.Count)];
    this.mSkillsToConsiderForCurrentRound.Remove(toUse);
    if (!TioAiFlow.IsPotentialAbilityInRangeAndPreventingMovement(toUse))
      toUse = (BaseSkill) null;
    return toUse;
  }

  public virtual AiCombatDesire GetAiQuerks(AiCombatDesire ai, BaseSkill skill) => ai;

  public virtual BaseSkill FinalizeAbilitySelection(
    BaseSkill skillToUse,
    AiCombatDesire aiActionChosen,
    List<BaseClass> potentialTargets)
  {
    return skillToUse;
  }

  /// <summary>
  /// Bosses skip the normal death and run the coroutine on SystemsManager, so it is not tied to
  /// this enemy's objects. The extra 10 seconds added to HACK_ABORT_WALK_TIME covers its length.
  /// </summary>
  protected override void DoFinalDeathAnimAndSounds()
  {
    if (this.IsBoss)
    {
      TioAiFlow.HACK_ABORT_WALK_TIME += 10f;
      FModSounds.Instance.PlayOneShot(FModEvents.DramaticDeath);
      SystemsManager.Instance.StartCoroutine(this.PlayDramaticDeath());
    }
    else
      base.DoFinalDeathAnimAndSounds();
  }

  private void Instance_OnEnterCombatCellEventBaseEnemy(Cell cell, BaseClass obj)
  {
    // Only re-targets when this enemy itself enters a cell while channeling.
    if (obj != this || !this.IsChanneling())
      return;
    this.SetChanneledTargets();
  }

  /// <summary>
  /// Freezes the scene, darkens the screen with the boss drawn above the cover, plays slashes and
  /// blood, then restores everything. Restores happen in reverse order, and music resumes last.
  /// </summary>
  protected IEnumerator PlayDramaticDeath()
  {
    BaseEnemy.DRAMATIC_DEATH_PLAYING = true;
    Animator[] allAnimators = UnityEngine.Object.FindObjectsOfType<Animator>();
    foreach (Animator animator in allAnimators)
    {
      // Animators with AnimCallbackHelper or a name ending "_noPause" keep running. Those without
      // the helper are frozen at speed 0.
      if ((bool) (UnityEngine.Object) animator && !(bool) (UnityEngine.Object) animator.GetComponent<AnimCallbackHelper>() && !animator.gameObject.name.EndsWith("_noPause"))
        animator.speed = 0.0f;
    }
    FModSounds.Instance.StopMusic();
    GlobalPrefabs.Instance.CreateRandomBlood(BLOOD_EFFECT.SMALL_AMOUNT, this.StageObject.GetCenterOfCharacterWorldPos());
    GlobalPrefabs.Instance.CreateRandomBlood(BLOOD_EFFECT.LARGE_AMOUNT, this.StageObject.GetCenterOfCharacterWorldPos());
    SpriteRenderer fader = CombatEngineTIO.Instance.ScreenCover;
    // Scales the cover sprite to screen pixel size so it covers the whole view.
    fader.transform.localScale = new Vector3((float) Screen.width, (float) Screen.height, 1f);
    if (GlobalPrefabs.Instance.SystemOptions.StrobeEffect)
    {
      fader.color = new Color(1f, 1f, 1f, 1f);
      fader.enabled = true;
      yield return (object) new WaitForSeconds(0.1f);
      fader.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
    }
    yield return (object) new WaitForSeconds(1f);
    CameraAnimManager.Instance.Effects.ZoomIn(0.5f, ScaleFuncs.SineEaseInOut, this.StageObject.transform.position + new Vector3(0.0f, 60f, 0.0f));
    CameraAnimManager.Instance.Effects.TiltShiftOn(CameraEffects.TiltShiftType.Combat);
    int oldLayer = this.StageObject.GetAnimator().GetComponent<SpriteRenderer>().sortingLayerID;
    // Moves the boss onto the cover's sorting layer so it stays visible above the darkening.
    this.StageObject.GetAnimator().GetComponent<SpriteRenderer>().sortingLayerID = fader.sortingLayerID;
    BaseSkill curSkillUsed = CombatEngineTIO.Instance.QueuedAbility;
    // The player caster of the killing skill is lifted too, so it shares the spotlight.
    if (curSkillUsed != null && curSkillUsed.Caster.IsGoodGuy)
      curSkillUsed.Caster.StageObject.GetAnimator().GetComponent<SpriteRenderer>().sortingLayerID = fader.sortingLayerID;
    fader.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
    fader.enabled = true;
    FloatTween alphaFader = new FloatTween();
    alphaFader.Start(0.0f, 0.95f, 0.25f, ScaleFuncs.Linear);
    while (alphaFader.State == TweenState.Running)
    {
      fader.color = new Color(0.0f, 0.0f, 0.0f, alphaFader.CurrentValue);
      alphaFader.Update(Time.deltaTime);
      yield return (object) null;
    }
    yield return (object) new WaitForSeconds(1f);
    SpriteRenderer rend = this.GetAnimator().GetComponent<SpriteRenderer>();
    for (int i = 0; i < 10; ++i)
    {
      // The upper bound is exclusive, so this picks slash prefab 1 to 24.
      int rng = UnityEngine.Random.Range(1, 25);
      Vector3 offset = (Vector3) (UnityEngine.Random.insideUnitCircle * 15f);
      UnityEngine.Object.Instantiate<GameObject>(Loader.Instance.LoadAsset("Prefabs/Combat/SpriteEffects/DramaticDeath/DramaticDeathSlash" + (object) rng + "/DramaticDeathSlash" + (object) rng + ".prefab") as GameObject, this.StageObject.GetCenterOfCharacterWorldPos() + offset + new Vector3(0.0f, 0.0f, -100f), Quaternion.identity);
      yield return (object) new WaitForSeconds(0.09f);
      // Flashes the sprite using a text shader when strobe is on, then restores the saved shader
      // 0.05 s later.
      Shader oldShader = rend.material.shader;
      if (GlobalPrefabs.Instance.SystemOptions.StrobeEffect)
        rend.material.shader = Shader.Find("GUI/Text Shader");
      GlobalPrefabs.Instance.CreateRandomBlood(BLOOD_EFFECT.LARGE_AMOUNT, this.StageObject.GetCenterOfCharacterWorldPos() + offset, fader.sortingLayerID);
      yield return (object) new WaitForSeconds(0.05f);
      rend.material.shader = oldShader;
    }
    yield return (object) new WaitForSeconds(0.7f);
    GlobalPrefabs.Instance.CreateRandomBlood(BLOOD_EFFECT.LARGE_AMOUNT, this.StageObject.GetCenterOfCharacterWorldPos(), fader.sortingLayerID);
    GlobalPrefabs.Instance.CreateRandomBlood(BLOOD_EFFECT.COUNT, this.StageObject.GetCenterOfCharacterWorldPos(), fader.sortingLayerID);
    GlobalPrefabs.Instance.CreateRandomBlood(BLOOD_EFFECT.LARGE_AMOUNT, this.StageObject.GetCenterOfCharacterWorldPos(), fader.sortingLayerID);
    GlobalPrefabs.Instance.CreateRandomBlood(BLOOD_EFFECT.LARGE_AMOUNT, this.StageObject.GetCenterOfCharacterWorldPos(), fader.sortingLayerID);
    yield return (object) new WaitForSeconds(0.03f);
    GlobalPrefabs.Instance.CreateRandomBlood(BLOOD_EFFECT.MEDIUM_AMOUNT, this.StageObject.GetCenterOfCharacterWorldPos(), fader.sortingLayerID);
    GlobalPrefabs.Instance.CreateRandomBlood(BLOOD_EFFECT.COUNT, this.StageObject.GetCenterOfCharacterWorldPos(), fader.sortingLayerID);
    GlobalPrefabs.Instance.CreateRandomBlood(BLOOD_EFFECT.LARGE_AMOUNT, this.StageObject.GetCenterOfCharacterWorldPos(), fader.sortingLayerID);
    yield return (object) new WaitForSeconds(0.02f);
    GlobalPrefabs.Instance.CreateRandomBlood(BLOOD_EFFECT.SMALL_AMOUNT, this.StageObject.GetCenterOfCharacterWorldPos(), fader.sortingLayerID);
    GlobalPrefabs.Instance.CreateRandomBlood(BLOOD_EFFECT.COUNT, this.StageObject.GetCenterOfCharacterWorldPos(), fader.sortingLayerID);
    GlobalPrefabs.Instance.CreateRandomBlood(BLOOD_EFFECT.SMALL_AMOUNT, this.StageObject.GetCenterOfCharacterWorldPos(), fader.sortingLayerID);
    GlobalPrefabs.Instance.CreateRandomBlood(BLOOD_EFFECT.COUNT, this.StageObject.GetCenterOfCharacterWorldPos(), fader.sortingLayerID);
    yield return (object) new WaitForSeconds(0.5f);
    alphaFader = new FloatTween();
    // Fades out from whatever alpha the fade-in reached, not a fixed 0.95.
    alphaFader.Start(fader.color.a, 0.0f, 0.5f, ScaleFuncs.Linear);
    while (alphaFader.State == TweenState.Running)
    {
      fader.color = new Color(0.0f, 0.0f, 0.0f, alphaFader.CurrentValue);
      alphaFader.Update(Time.deltaTime);
      yield return (object) null;
    }
    fader.enabled = false;
    // The caster is reset to the boss's old layer, not its own original layer.
    this.StageObject.GetAnimator().GetComponent<SpriteRenderer>().sortingLayerID = oldLayer;
    if (curSkillUsed != null && curSkillUsed.Caster.IsGoodGuy)
      curSkillUsed.Caster.StageObject.GetAnimator().GetComponent<SpriteRenderer>().sortingLayerID = oldLayer;
    foreach (Animator animator in allAnimators)
    {
      // Animators destroyed during the sequence are skipped by the Unity null check.
      if ((bool) (UnityEngine.Object) animator)
        animator.speed = 1f;
    }
    this.PlayDeathSound();
    yield return (object) new WaitForSeconds(1f);
    CameraAnimManager.Instance.Effects.ZoomOut(0.7f);
    CameraAnimManager.Instance.Effects.TiltShiftOff();
    FModSounds.Instance.PlayMusic(FModSounds.Instance.PrevMusicEvent);
    BaseEnemy.DRAMATIC_DEATH_PLAYING = false;
  }

  /// <summary>
  /// Picks num distinct traits, since each drawn trait is removed from the pool. num must not
  /// exceed the pool size of 42, or indexing fails once the list is empty.
  /// </summary>
  public void GiveRandomTraits(int num)
  {
    List<CharacterTrait> characterTraitList = new List<CharacterTrait>();
    characterTraitList.AddRange((IEnumerable<CharacterTrait>) BaseEnemy.ResistTraits);
    characterTraitList.AddRange((IEnumerable<CharacterTrait>) BaseEnemy.BaseStatsTraits);
    characterTraitList.AddRange((IEnumerable<CharacterTrait>) BaseEnemy.BuffTraits);
    characterTraitList.AddRange((IEnumerable<CharacterTrait>) BaseEnemy.InflictConditionTraits);
    characterTraitList.AddRange((IEnumerable<CharacterTrait>) BaseEnemy.UniqueTraits);
    Utility.Shuffle<CharacterTrait>((IList<CharacterTrait>) characterTraitList);
    for (int index = 0; index < num; ++index)
    {
      int index1 = UnityEngine.Random.Range(0, characterTraitList.Count);
      this.AddTrait(characterTraitList[index1]);
      characterTraitList.RemoveAt(index1);
    }
  }

  /// <summary>
  /// Same draw as GiveRandomTraits, but returns the traits instead of adding them.
  /// </summary>
  public static List<CharacterTrait> GetRandomTraits(int num)
  {
    List<CharacterTrait> characterTraitList1 = new List<CharacterTrait>();
    characterTraitList1.AddRange((IEnumerable<CharacterTrait>) BaseEnemy.ResistTraits);
    characterTraitList1.AddRange((IEnumerable<CharacterTrait>) BaseEnemy.BaseStatsTraits);
    characterTraitList1.AddRange((IEnumerable<CharacterTrait>) BaseEnemy.BuffTraits);
    characterTraitList1.AddRange((IEnumerable<CharacterTrait>) BaseEnemy.InflictConditionTraits);
    characterTraitList1.AddRange((IEnumerable<CharacterTrait>) BaseEnemy.UniqueTraits);
    Utility.Shuffle<CharacterTrait>((IList<CharacterTrait>) characterTraitList1);
    List<CharacterTrait> characterTraitList2 = new List<CharacterTrait>();
    for (int index1 = 0; index1 < num; ++index1)
    {
      int index2 = UnityEngine.Random.Range(0, characterTraitList1.Count);
      characterTraitList2.Add(characterTraitList1[index2]);
      characterTraitList1.RemoveAt(index2);
    }
    return characterTraitList2;
  }

  /// <summary>
  /// Distinct immunities; num must be 14 or less.
  /// </summary>
  public void GiveImmunityTrait(int num)
  {
    List<CharacterTrait> characterTraitList = new List<CharacterTrait>();
    characterTraitList.AddRange((IEnumerable<CharacterTrait>) BaseEnemy.ImmunityTraits);
    for (int index = 0; index < num; ++index)
    {
      int index1 = UnityEngine.Random.Range(0, characterTraitList.Count);
      this.AddTrait(characterTraitList[index1]);
      characterTraitList.RemoveAt(index1);
    }
  }

  public static List<CharacterTrait> GetImmunityTrait(int num)
  {
    List<CharacterTrait> collection = new List<CharacterTrait>();
    collection.AddRange((IEnumerable<CharacterTrait>) BaseEnemy.ImmunityTraits);
    List<CharacterTrait> immunityTrait = new List<CharacterTrait>();
    for (int index1 = 0; index1 < num; ++index1)
    {
      int index2 = UnityEngine.Random.Range(0, collection.Count);
      immunityTrait.Add(collection[index2]);
      collection.RemoveAt(index2);
    }
    return immunityTrait;
  }

  /// <summary>
  /// 20% of max HP, truncated: 57 max HP heals 11.
  /// </summary>
  protected virtual int GetHealingSporePassiveAmount() => (int) ((double) this.GetMaxSubStat(CharacterEnums.CharacterSubStats.HP) * 0.20000000298023224);

  public virtual void SetChanneledTargets() => this.RemoveAllHexAttackWarnings();

  public override bool StartCombatTurn(bool endTurn)
  {
    // Moves the enemy to the closest valid cell when standing on an invalid or
    // forced-untargettable hex. Warlord classes are exempt from the untargettable case.
    if (!CombatEngineTIO.Instance.OverrideCannotMiss && (UnityEngine.Object) this.StageObject != (UnityEngine.Object) null && (UnityEngine.Object) this.StageObject.Cell != (UnityEngine.Object) null && (!this.StageObject.Cell.ValidHexInCombat || this.StageObject.Cell.ForceUntargettable && !this.ClassName.Contains("Warlord")))
      this.StageObject.MoveToNewLocationGradually(CombatEngineTIO.Instance.CellGrid.GetClosestCellToPosition(this.StageObject.Cell.transform.position, true));
    foreach (CharacterPassiveDetails passive in this.Passives)
    {
      switch (passive.Passive)
      {
        case CharacterPassiveEnum.HealingSpores:
          // Heals only if no damage was taken since the last turn and HP is below full.
          if (this.DamageReceivedSinceLastTurn == 0 && (double) this.GetCurStatPercent(CharacterEnums.CharacterSubStats.HP) < 1.0)
          {
            UnityEngine.Object.Instantiate<GameObject>(GlobalPrefabs.Instance.PassiveHealingSpores).transform.position = this.StageObject.transform.position;
            this.HealSelf(this.GetHealingSporePassiveAmount());
            continue;
          }
          continue;
        case CharacterPassiveEnum.Volatile:
          // Counts turns and fires the callback every VarNum2 turns, then resets. For example,
          // with VarNum2 3 it fires on turns 3, 6 and so on.
          int num = passive.VarNum + 1;
          passive.VarNum = num;
          if (num >= passive.VarNum2)
          {
            passive.VarNum = 0;
            this.HandlePassiveCallback(passive);
            continue;
          }
          continue;
        default:
          continue;
      }
    }
    // Reset after the passives have read it, so HealingSpores sees the previous turn's damage.
    this.DamageReceivedSinceLastTurn = 0;
    this.mSkillsToConsiderForCurrentRound = new List<BaseSkill>((IEnumerable<BaseSkill>) this.mSkills);
    return base.StartCombatTurn(endTurn);
  }

  public virtual int GetPreferredDistance(BaseSkill skill) => skill.Range;

  public virtual List<AiCombatDesire> DoCombatAi() => (List<AiCombatDesire>) null;
}
