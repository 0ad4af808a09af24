/*
 * Holds the combat behaviour that enemies share: stats built from per-class config and difficulty
 * tables, random trait pools, per-turn passives, per-round skill choice for the AI, and a staged
 * boss death. Init reads the class config, fills HP and subscribes to the enter-cell event, and
 * ShutdownStageObjects removes that subscription. StartCombatTurn runs the passives and then
 * refills the round's candidate skill list, which GetSkillToUseByType draws from and shrinks.
 * Virtual hooks such as DoCombatAi, GetAiQuerks and FinalizeAbilitySelection return neutral
 * defaults for subclasses to replace. A boss death runs PlayDramaticDeath as a coroutine, which
 * raises a static flag while it plays.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TinyTween;
using UnityEngine;

public class BaseEnemy : BaseClass
{
  /// <summary>
  /// Chooses which ATK, MENDING and DEF modifiers GetSubStatValBasedOn applies; values not handled
  /// there keep the neutral modifier.
  /// </summary>
  public EnemyVariantType Variant;

  /// <summary>
  /// Base value for GetXpWorth, which scales it by the difficulty's XP multiplier and rounds up.
  /// </summary>
  public float PointWorthFinal;

  public bool IsBoss;

  /// <summary>
  /// Set together with IsBoss by MakeNonBossIntoBossTypeEnemy; it adds a 1.35 ATK factor on top of
  /// boss scaling and 25 flat mending.
  /// </summary>
  public bool IsNormalMobTurnedBoss;

  /// <summary>
  /// ResistTraits, BaseStatsTraits, BuffTraits, InflictConditionTraits and UniqueTraits are joined
  /// into one 42-entry pool for random traits; ImmunityTraits stays out of that pool.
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

  /// <summary>
  /// Used only by GiveImmunityTrait and GetImmunityTrait, so immunities are drawn apart from the
  /// other traits.
  /// </summary>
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
  /// Static and shared by every enemy: PlayDramaticDeath sets it on its first step and clears it on
  /// its last.
  /// </summary>
  public static bool DRAMATIC_DEATH_PLAYING = false;

  /// <summary>
  /// Scanned on each StartCombatTurn, where HealingSpores and Volatile entries act.
  /// </summary>
  protected List<CharacterPassiveDetails> Passives = new List<CharacterPassiveDetails>();

  public List<string> Drops = new List<string>();

  public List<EnemyGroupClassification> GroupClassifications = new List<EnemyGroupClassification>();

  /// <summary>
  /// A per-turn copy of mSkills: StartCombatTurn refills it and GetSkillToUseByType removes each
  /// skill it draws, so a skill is offered at most once per turn.
  /// </summary>
  private List<BaseSkill> mSkillsToConsiderForCurrentRound = new List<BaseSkill>();

  /// <summary>
  /// The last factor in the ATK value; 1 leaves attack unchanged.
  /// </summary>
  public float POWER_MODIFIER_OVERRIDE = 1f;

  /// <summary>
  /// Put straight between the prefab folder and the class name in ResourceObject with no separator,
  /// so a non-empty value has to carry its own trailing slash.
  /// </summary>
  public string DataSubCategory = "";

  public List<string> ItemIdToDrop = new List<string>();

  protected int VolatileStacks;

  /// <summary>
  /// Set through ForceNextMovementToCell.
  /// </summary>
  public CellToConsider ForceMoveToThisCell;

  public bool SkipNextMovementPhase;

  public EnemyType Type { get; protected set; }

  /// <summary>
  /// Falls back to ClassName; the subclasses shown override it with a fixed name.
  /// </summary>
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

  /// <summary>
  /// Looked up from the combat engine by UNIQUE_ID on every read, so nothing is cached here.
  /// </summary>
  public override int[] CombatPos => CombatEngineTIO.Instance.GetEnemyCombatPos(UNIQUE_ID);

  /// <summary>
  /// Skills that do not need a straight line are always viable. Otherwise the method walks up to
  /// skill.Range cells from c toward the target and succeeds only when the target's unit is met
  /// before leaving the valid grid. For example, with range 3 and the target two cells away in a
  /// clear line, the second step returns true; a missing or invalid cell at step one returns false.
  /// </summary>
  public virtual bool IsCellViableToAttack(Cell c, BaseSkill skill, BaseClass target)
  {
    if (!skill.RequiresStraightLine)
      return true;
    if (target == null)
      return false;
    // The direction is fixed once from c to the target's cell, and every step follows it.
    HexDirection hexDirection = Hexagon.GetHexDirection(c, target.StageObject.Cell);
    Cell celInDirection = c;
    for (int index = 0; index < skill.Range; ++index)
    {
      celInDirection = celInDirection.GetCelInDirection(hexDirection);
      if (celInDirection == null || !celInDirection.ValidHexInCombat)
        return false;
      if (celInDirection.Unit == target.StageObject)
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
  /// Removes by index from mSkills only; later indexes shift down, and the per-round copy keeps the
  /// removed skill until the next StartCombatTurn.
  /// </summary>
  public void CarefullyRemoveSkillWARNING(int indexToRemove)
  {
    this.mSkills.RemoveAt(indexToRemove);
  }

  /// <summary>
  /// New enemies default to the front column.
  /// </summary>
  public BaseEnemy() => this.PreferredCol = CombatPositionCol.FRONT;

  /// <summary>
  /// Builds each sub-stat from the class's config entry, using the first element of each stat
  /// array, plus the variant, boss and difficulty modifiers; SPD passes the given value through and
  /// any stat not listed returns 0.
  /// </summary>
  public override float GetSubStatValBasedOn(CharacterEnums.CharacterSubStats subStat, float value)
  {
    CharacterConfigJson characterConfigJson = DynamicDataManager.Instance.CharacterConfig[this.ClassName];
    switch (subStat)
    {
      case CharacterEnums.CharacterSubStats.ACCURACY:
        return 100f;
      case CharacterEnums.CharacterSubStats.ATK:
        float atkMod = 1f;
        switch (this.Variant)
        {
          case EnemyVariantType.Normal:
            // Difficulty indexes the table from 1, so difficulty 3 reads NormalMobAtk[2], and
            // difficulty 0 falls back to a factor of 1.
            atkMod = PartyManager.Instance.CurrentDungeonDifficulty < 1 ? 1f : DynamicDataManager.Instance.MiscConfigData.NormalMobAtk[PartyManager.Instance.CurrentDungeonDifficulty - 1];
            break;
          case EnemyVariantType.Elite:
            atkMod = DynamicDataManager.Instance.MiscConfigData.EliteAtkMod;
            break;
          case EnemyVariantType.Veteran:
            atkMod = DynamicDataManager.Instance.MiscConfigData.VeteranAtkMod;
            break;
        }
        // The boss table is skipped below difficulty 1, like the normal-mob fallback.
        if (this.IsBoss && PartyManager.Instance.CurrentDungeonDifficulty >= 1)
          atkMod *= DynamicDataManager.Instance.MiscConfigData.BossStatScaling[PartyManager.Instance.CurrentDungeonDifficulty - 1];
        // Applied after boss scaling, so both factors multiply: boss factor 1.2 and the
        // turned-boss 1.35 give 1.62.
        if (this.IsNormalMobTurnedBoss)
          atkMod *= 1.35f;
        // Example: Power 10, atkMod 1.62, EnemyAttackPower 1, override 1 gives 16.2.
        return characterConfigJson.Power[0] * atkMod * SystemsManager.Instance.DifficultyOptions.EnemyAttackPower * this.POWER_MODIFIER_OVERRIDE;
      case CharacterEnums.CharacterSubStats.MENDING:
        // Mending modifiers are added, not multiplied; normal mobs add 0.
        float mendingMod = 0.0f;
        switch (this.Variant)
        {
          case EnemyVariantType.Normal:
            break;
          case EnemyVariantType.Elite:
            mendingMod = DynamicDataManager.Instance.MiscConfigData.EliteMendingMod;
            break;
          case EnemyVariantType.Veteran:
            mendingMod = DynamicDataManager.Instance.MiscConfigData.VeteranMendingMod;
            break;
        }
        if (this.IsNormalMobTurnedBoss)
          mendingMod += 25f;
        return characterConfigJson.Mending[0] + mendingMod;
      case CharacterEnums.CharacterSubStats.CRIT_CHANCE:
        // Gives 100 only inside a dungeon, on round 0, while the enraged-foes time mod is active;
        // otherwise config crit chance, cut to a fifth when easing is on, e.g. 10 becomes 2.
        return GameSceneManager.Instance.CurrentWorldState != WorldState.DUNGEON || CombatEngineTIO.Instance.NumRounds != 0 || !TioDungeons.Instance.MapManager.DungeonTime.HasTimeMod(TimePartyModEnum.ENRAGED_FOES) ? (!SystemsManager.Instance.DifficultyOptions.IsEasingEnabled ? characterConfigJson.CriticalChance[0] : characterConfigJson.CriticalChance[0] * 0.2f) : 100f;
      case CharacterEnums.CharacterSubStats.CRIT_DAMAGE:
        // Both branches give 1, so crit damage is a flat 1.5 for every variant.
        float critDamageMod = this.Variant == EnemyVariantType.Elite ? 1f : 1f;
        return 1.5f * critDamageMod;
      case CharacterEnums.CharacterSubStats.DEF:
        float defMod = 0.0f;
        switch (this.Variant)
        {
          case EnemyVariantType.Normal:
            // Same indexing as the normal ATK table, with difficulty 0 adding no defence.
            defMod = PartyManager.Instance.CurrentDungeonDifficulty < 1 ? 0.0f : DynamicDataManager.Instance.MiscConfigData.NormalMobDef[PartyManager.Instance.CurrentDungeonDifficulty - 1];
            break;
          case EnemyVariantType.Elite:
            defMod = DynamicDataManager.Instance.MiscConfigData.EliteDefMod;
            break;
          case EnemyVariantType.Veteran:
            defMod = DynamicDataManager.Instance.MiscConfigData.VeteranDefMod;
            break;
        }
        return characterConfigJson.Defense[0] + defMod;
      case CharacterEnums.CharacterSubStats.EVA:
        // Easier presets reduce enemy evasion: a config value of 30 gives 20 on Adventurer or
        // Mercenary, 25 on BattleHardened and 30 on any other preset.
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
    // The last-dead check runs before base death handling, and the kill is reported to
    // achievements after it.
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
    // The drop lists are copied, so changes to this enemy's lists do not reach the shared config.
    this.ItemIdToDrop = new List<string>(DynamicDataManager.Instance.CharacterConfig[this.ClassName].ResourceDrop);
    this.IsBoss = DynamicDataManager.Instance.CharacterConfig[this.ClassName].IsBoss;
    this.Drops = new List<string>(DynamicDataManager.Instance.CharacterConfig[this.ClassName].Drops);
    this.CharacterInfo.FirstName = this.ClassNameDisplay;
    this.HasAlternativePalettes = false;
    // Codex instances do not reveal the codex entry.
    if (!isCodex)
      CodexDatabase.Instance.SetEntryVisible(this.ClassName, true, false);
    // Base HP is set to max HP so the enemy starts at full health.
    this.GetSubStat(CharacterEnums.CharacterSubStats.HP).BaseValue = this.GetSubStat(CharacterEnums.CharacterSubStats.HP).GetMaxHP();
    // Non-bosses are scaled by the shrine value: a max HP of 200 with a value of 0.8 gives 160.
    if (PartyManager.Instance.HasShrineReward(ShrineReward.enemyHealthReduced) && !this.IsBoss)
      this.GetSubStat(CharacterEnums.CharacterSubStats.HP).BaseValue = this.GetMaxSubStat(CharacterEnums.CharacterSubStats.HP) * PartyManager.Instance.ShrineRewardValue(ShrineReward.enemyHealthReduced);
    // Paired with the removal in ShutdownStageObjects; an enemy that is set up but never shut down
    // stays subscribed.
    EventManager.Instance.OnEnterCombatCellEvent += new EventManager.EnterCombatCell(this.Instance_OnEnterCombatCellEventBaseEnemy);
  }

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
  /// Difficulty indexes the XP table from 1: a worth of 7 and a multiplier of 1.5 give 10.5, which
  /// rounds up to 11.
  /// </summary>
  public int GetXpWorth() => Mathf.CeilToInt(this.PointWorthFinal * DynamicDataManager.Instance.MiscConfigData.XpMultiplier[TioDungeons.Instance.DungeonDifficulty - 1]);

  public override void StartNewCombatEncounter() => base.StartNewCombatEncounter();

  public CombatPositionCol PreferredCol { get; set; }

  /// <summary>
  /// Picks a random skill of the given type that is off cooldown from this turn's candidates, and
  /// returns null if there is none.
  /// </summary>
  public virtual BaseSkill GetSkillToUseByType(SkillTypeClassification skillType)
  {
    List<BaseSkill> readySkills = this.mSkillsToConsiderForCurrentRound.FindAll(c => c.CurrentSkillTypeClassification == skillType && c.RoundsTillUsable == 0);
    if (readySkills.Count == 0)
      return null;
    BaseSkill toUse = readySkills[UnityEngine.Random.Range(0, readySkills.Count)];
    // The drawn skill leaves the candidate list before the range check, so a rejected skill is not
    // drawn again this turn and the caller gets null.
    this.mSkillsToConsiderForCurrentRound.Remove(toUse);
    if (!TioAiFlow.IsPotentialAbilityInRangeAndPreventingMovement(toUse))
      toUse = null;
    return toUse;
  }

  /// <summary>
  /// Default AI hook that returns the desire unchanged; FinalizeAbilitySelection below likewise
  /// keeps the chosen skill.
  /// </summary>
  public virtual AiCombatDesire GetAiQuerks(AiCombatDesire ai, BaseSkill skill) => ai;

  public virtual BaseSkill FinalizeAbilitySelection(
    BaseSkill skillToUse,
    AiCombatDesire aiActionChosen,
    List<BaseClass> potentialTargets)
  {
    return skillToUse;
  }

  protected override void DoFinalDeathAnimAndSounds()
  {
    // Bosses add 10 to the shared walk-abort timer, play the death sound and start the coroutine
    // on the systems manager; other enemies use the base death.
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
    // The event fires for any unit entering a cell, so only this enemy's own moves while
    // channeling refresh its channeled targets.
    if (obj != this || !this.IsChanneling())
      return;
    this.SetChanneledTargets();
  }

  /// <summary>
  /// Stages a boss kill: it freezes animation, flashes and dims the screen, lifts the boss and an
  /// ally caster above the cover, plays slashes and blood, then undoes each change in reverse and
  /// resumes music.
  /// </summary>
  protected IEnumerator PlayDramaticDeath()
  {
    BaseEnemy.DRAMATIC_DEATH_PLAYING = true;
    // The animator array is taken once, so the same set is resumed at the end; the unity bool
    // check skips any that were destroyed in between.
    Animator[] allAnimators = UnityEngine.Object.FindObjectsOfType<Animator>();
    foreach (Animator animator in allAnimators)
    {
      // Animators with an AnimCallbackHelper or a name ending in _noPause keep running during the
      // freeze.
      if (animator && !animator.GetComponent<AnimCallbackHelper>() && !animator.gameObject.name.EndsWith("_noPause"))
        animator.speed = 0.0f;
    }
    FModSounds.Instance.StopMusic();
    GlobalPrefabs.Instance.CreateRandomBlood(BLOOD_EFFECT.SMALL_AMOUNT, this.StageObject.GetCenterOfCharacterWorldPos());
    GlobalPrefabs.Instance.CreateRandomBlood(BLOOD_EFFECT.LARGE_AMOUNT, this.StageObject.GetCenterOfCharacterWorldPos());
    SpriteRenderer fader = CombatEngineTIO.Instance.ScreenCover;
    // The cover sprite is stretched to the screen size so it hides the whole view.
    fader.transform.localScale = new Vector3(Screen.width, Screen.height, 1f);
    // With strobe on, the cover flashes solid white for 0.1 seconds before turning transparent.
    if (GlobalPrefabs.Instance.SystemOptions.StrobeEffect)
    {
      fader.color = new Color(1f, 1f, 1f, 1f);
      fader.enabled = true;
      yield return new WaitForSeconds(0.1f);
      fader.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
    }
    yield return new WaitForSeconds(1f);
    CameraAnimManager.Instance.Effects.ZoomIn(0.5f, ScaleFuncs.SineEaseInOut, this.StageObject.transform.position + new Vector3(0.0f, 60f, 0.0f));
    CameraAnimManager.Instance.Effects.TiltShiftOn(CameraEffects.TiltShiftType.Combat);
    int oldLayer = this.StageObject.GetAnimator().GetComponent<SpriteRenderer>().sortingLayerID;
    // Putting the dying enemy on the cover's sorting layer keeps it visible above the dimming; the
    // old layer is saved for the restore.
    this.StageObject.GetAnimator().GetComponent<SpriteRenderer>().sortingLayerID = fader.sortingLayerID;
    BaseSkill curSkillUsed = CombatEngineTIO.Instance.QueuedAbility;
    // Only a caster on the player's side is lifted above the cover with the boss.
    if (curSkillUsed != null && curSkillUsed.Caster.IsGoodGuy)
      curSkillUsed.Caster.StageObject.GetAnimator().GetComponent<SpriteRenderer>().sortingLayerID = fader.sortingLayerID;
    fader.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
    fader.enabled = true;
    FloatTween alphaFader = new FloatTween();
    // The tween runs alpha from 0 to 0.95 over 0.25 seconds, and the loop advances it by frame
    // time until it stops.
    alphaFader.Start(0.0f, 0.95f, 0.25f, ScaleFuncs.Linear);
    while (alphaFader.State == TweenState.Running)
    {
      fader.color = new Color(0.0f, 0.0f, 0.0f, alphaFader.CurrentValue);
      alphaFader.Update(Time.deltaTime);
      yield return null;
    }
    yield return new WaitForSeconds(1f);
    SpriteRenderer rend = this.GetAnimator().GetComponent<SpriteRenderer>();
    for (int i = 0; i < 10; ++i)
    {
      // The integer Random.Range excludes its upper bound, so the slash prefab number runs from 1
      // to 24.
      int rng = UnityEngine.Random.Range(1, 25);
      Vector3 offset = UnityEngine.Random.insideUnitCircle * 15f;
      UnityEngine.Object.Instantiate<GameObject>(Loader.Instance.LoadAsset("Prefabs/Combat/SpriteEffects/DramaticDeath/DramaticDeathSlash" + rng + "/DramaticDeathSlash" + rng + ".prefab") as GameObject, this.StageObject.GetCenterOfCharacterWorldPos() + offset + new Vector3(0.0f, 0.0f, -100f), Quaternion.identity);
      yield return new WaitForSeconds(0.09f);
      Shader oldShader = rend.material.shader;
      if (GlobalPrefabs.Instance.SystemOptions.StrobeEffect)
        rend.material.shader = Shader.Find("GUI/Text Shader");
      GlobalPrefabs.Instance.CreateRandomBlood(BLOOD_EFFECT.LARGE_AMOUNT, this.StageObject.GetCenterOfCharacterWorldPos() + offset, fader.sortingLayerID);
      yield return new WaitForSeconds(0.05f);
      rend.material.shader = oldShader;
    }
    yield return new WaitForSeconds(0.7f);
    GlobalPrefabs.Instance.CreateRandomBlood(BLOOD_EFFECT.LARGE_AMOUNT, this.StageObject.GetCenterOfCharacterWorldPos(), fader.sortingLayerID);
    GlobalPrefabs.Instance.CreateRandomBlood(BLOOD_EFFECT.COUNT, this.StageObject.GetCenterOfCharacterWorldPos(), fader.sortingLayerID);
    GlobalPrefabs.Instance.CreateRandomBlood(BLOOD_EFFECT.LARGE_AMOUNT, this.StageObject.GetCenterOfCharacterWorldPos(), fader.sortingLayerID);
    GlobalPrefabs.Instance.CreateRandomBlood(BLOOD_EFFECT.LARGE_AMOUNT, this.StageObject.GetCenterOfCharacterWorldPos(), fader.sortingLayerID);
    yield return new WaitForSeconds(0.03f);
    GlobalPrefabs.Instance.CreateRandomBlood(BLOOD_EFFECT.MEDIUM_AMOUNT, this.StageObject.GetCenterOfCharacterWorldPos(), fader.sortingLayerID);
    GlobalPrefabs.Instance.CreateRandomBlood(BLOOD_EFFECT.COUNT, this.StageObject.GetCenterOfCharacterWorldPos(), fader.sortingLayerID);
    GlobalPrefabs.Instance.CreateRandomBlood(BLOOD_EFFECT.LARGE_AMOUNT, this.StageObject.GetCenterOfCharacterWorldPos(), fader.sortingLayerID);
    yield return new WaitForSeconds(0.02f);
    GlobalPrefabs.Instance.CreateRandomBlood(BLOOD_EFFECT.SMALL_AMOUNT, this.StageObject.GetCenterOfCharacterWorldPos(), fader.sortingLayerID);
    GlobalPrefabs.Instance.CreateRandomBlood(BLOOD_EFFECT.COUNT, this.StageObject.GetCenterOfCharacterWorldPos(), fader.sortingLayerID);
    GlobalPrefabs.Instance.CreateRandomBlood(BLOOD_EFFECT.SMALL_AMOUNT, this.StageObject.GetCenterOfCharacterWorldPos(), fader.sortingLayerID);
    GlobalPrefabs.Instance.CreateRandomBlood(BLOOD_EFFECT.COUNT, this.StageObject.GetCenterOfCharacterWorldPos(), fader.sortingLayerID);
    yield return new WaitForSeconds(0.5f);
    // The fade-out starts from the cover's current alpha, so it stays smooth after the fade-in
    // loop ends.
    alphaFader = new FloatTween();
    alphaFader.Start(fader.color.a, 0.0f, 0.5f, ScaleFuncs.Linear);
    while (alphaFader.State == TweenState.Running)
    {
      fader.color = new Color(0.0f, 0.0f, 0.0f, alphaFader.CurrentValue);
      alphaFader.Update(Time.deltaTime);
      yield return null;
    }
    fader.enabled = false;
    // The caster is also given the boss's saved layer.
    this.StageObject.GetAnimator().GetComponent<SpriteRenderer>().sortingLayerID = oldLayer;
    if (curSkillUsed != null && curSkillUsed.Caster.IsGoodGuy)
      curSkillUsed.Caster.StageObject.GetAnimator().GetComponent<SpriteRenderer>().sortingLayerID = oldLayer;
    // Every captured animator goes back to speed 1, including those that were never paused.
    foreach (Animator animator in allAnimators)
    {
      if (animator)
        animator.speed = 1f;
    }
    this.PlayDeathSound();
    yield return new WaitForSeconds(1f);
    CameraAnimManager.Instance.Effects.ZoomOut(0.7f);
    CameraAnimManager.Instance.Effects.TiltShiftOff();
    // Restarts the music that was playing before StopMusic.
    FModSounds.Instance.PlayMusic(FModSounds.Instance.PrevMusicEvent);
    BaseEnemy.DRAMATIC_DEATH_PLAYING = false;
  }

  /// <summary>
  /// Picks count distinct traits, since each drawn trait is removed from the pool. count must not
  /// exceed the pool size of 42, or indexing fails once the list is empty.
  /// </summary>
  public void GiveRandomTraits(int count)
  {
    List<CharacterTrait> pool = new List<CharacterTrait>();
    pool.AddRange(BaseEnemy.ResistTraits);
    pool.AddRange(BaseEnemy.BaseStatsTraits);
    pool.AddRange(BaseEnemy.BuffTraits);
    pool.AddRange(BaseEnemy.InflictConditionTraits);
    pool.AddRange(BaseEnemy.UniqueTraits);
    // Each pick below is taken at a random index and then removed, so the same trait cannot be
    // drawn twice.
    Utility.Shuffle<CharacterTrait>(pool);
    for (int index = 0; index < count; ++index)
    {
      int pickIndex = UnityEngine.Random.Range(0, pool.Count);
      this.AddTrait(pool[pickIndex]);
      pool.RemoveAt(pickIndex);
    }
  }

  /// <summary>
  /// Same draw as GiveRandomTraits, but returns the traits instead of adding them, with the same
  /// 42-entry limit.
  /// </summary>
  public static List<CharacterTrait> GetRandomTraits(int count)
  {
    List<CharacterTrait> pool = new List<CharacterTrait>();
    pool.AddRange(BaseEnemy.ResistTraits);
    pool.AddRange(BaseEnemy.BaseStatsTraits);
    pool.AddRange(BaseEnemy.BuffTraits);
    pool.AddRange(BaseEnemy.InflictConditionTraits);
    pool.AddRange(BaseEnemy.UniqueTraits);
    Utility.Shuffle<CharacterTrait>(pool);
    List<CharacterTrait> traits = new List<CharacterTrait>();
    for (int index = 0; index < count; ++index)
    {
      int pickIndex = UnityEngine.Random.Range(0, pool.Count);
      traits.Add(pool[pickIndex]);
      pool.RemoveAt(pickIndex);
    }
    return traits;
  }

  /// <summary>
  /// Distinct immunities; count must be 14 or less.
  /// </summary>
  public void GiveImmunityTrait(int count)
  {
    List<CharacterTrait> pool = new List<CharacterTrait>();
    pool.AddRange(BaseEnemy.ImmunityTraits);
    for (int index = 0; index < count; ++index)
    {
      int pickIndex = UnityEngine.Random.Range(0, pool.Count);
      this.AddTrait(pool[pickIndex]);
      pool.RemoveAt(pickIndex);
    }
  }

  /// <summary>
  /// Returns distinct immunities without adding them; count must not exceed the 14 in
  /// ImmunityTraits.
  /// </summary>
  public static List<CharacterTrait> GetImmunityTrait(int count)
  {
    List<CharacterTrait> pool = new List<CharacterTrait>();
    pool.AddRange(BaseEnemy.ImmunityTraits);
    List<CharacterTrait> traits = new List<CharacterTrait>();
    for (int index = 0; index < count; ++index)
    {
      int pickIndex = UnityEngine.Random.Range(0, pool.Count);
      traits.Add(pool[pickIndex]);
      pool.RemoveAt(pickIndex);
    }
    return traits;
  }

  /// <summary>
  /// A fifth of max HP, truncated: 57 max HP heals 11.
  /// </summary>
  protected virtual int GetHealingSporePassiveAmount() => (int) ((double) this.GetMaxSubStat(CharacterEnums.CharacterSubStats.HP) * 0.20000000298023224);

  /// <summary>
  /// By default only clears the hex attack warnings; it runs when this enemy enters a cell while
  /// channeling.
  /// </summary>
  public virtual void SetChanneledTargets() => this.RemoveAllHexAttackWarnings();

  public override bool StartCombatTurn(bool endTurn)
  {
    // Unless the engine's cannot-miss override is on, an enemy standing on an invalid hex, or on a
    // forced-untargettable cell while its class name lacks Warlord, is moved to the nearest cell.
    if (!CombatEngineTIO.Instance.OverrideCannotMiss && this.StageObject != null && this.StageObject.Cell != null && (!this.StageObject.Cell.ValidHexInCombat || this.StageObject.Cell.ForceUntargettable && !this.ClassName.Contains("Warlord")))
      this.StageObject.MoveToNewLocationGradually(CombatEngineTIO.Instance.CellGrid.GetClosestCellToPosition(this.StageObject.Cell.transform.position, true));
    foreach (CharacterPassiveDetails passive in this.Passives)
    {
      switch (passive.Passive)
      {
        case CharacterPassiveEnum.HealingSpores:
          // Spores heal only when no damage was taken since the last turn and HP is below full.
          if (this.DamageReceivedSinceLastTurn == 0 && this.GetCurStatPercent(CharacterEnums.CharacterSubStats.HP) < 1.0)
          {
            UnityEngine.Object.Instantiate<GameObject>(GlobalPrefabs.Instance.PassiveHealingSpores).transform.position = this.StageObject.transform.position;
            this.HealSelf(this.GetHealingSporePassiveAmount());
            continue;
          }
          continue;
        case CharacterPassiveEnum.Volatile:
          // VarNum counts turns up to VarNum2 and then resets, so with VarNum2 at 3 the callback
          // fires every third turn.
          if (++passive.VarNum >= passive.VarNum2)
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
    // Cleared only after the passives have read it.
    this.DamageReceivedSinceLastTurn = 0;
    // Copied so that drawing skills this turn does not remove them from mSkills.
    this.mSkillsToConsiderForCurrentRound = new List<BaseSkill>(this.mSkills);
    return base.StartCombatTurn(endTurn);
  }

  /// <summary>
  /// Default preferred distance is the skill's range.
  /// </summary>
  public virtual int GetPreferredDistance(BaseSkill skill) => skill.Range;

  /// <summary>
  /// Base enemies offer no desires; subclasses supply their own list.
  /// </summary>
  public virtual List<AiCombatDesire> DoCombatAi() => null;
}
