/*
 * Presents one combat character on stage. SetStageObject finds the sprite, shadow, feet, center,
 * head, blood points, light and mouse-over trigger under fixed "Render/..." child paths and caches
 * them. The movement overloads all funnel into coroutines that tween the transform, move grid
 * occupancy, fire cell enter and exit events, and handle knockback bounces and falls into holes.
 * FallDownHole and the walking coroutine share the AbortMovement flag, so a fall can stop a walk
 * that is still running. Outlines, turn indicators, warnings, blood, sounds and off-screen
 * pointers are shown from here, and AttemptUndoMovement puts the party back on the cells they held
 * at the start of the turn.
 */
using System.Collections;
using System.Collections.Generic;
using TIO;
using TIO.Quests;
using UnityEngine;

public class BaseUnitStageObject : BaseUnit
{

    /// <summary>
    /// Filled by SetStageObject from "Render/character". It is null before that call and after
    /// SetStageObject(null).
    /// </summary>
    public SpriteRenderer CharacterSprite { get; private set; }
    /// <summary>
    /// The "feetCircle" sprite that SetStageObject picks, either under the character sprite or
    /// directly under Render.
    /// </summary>
    public SpriteRenderer StageShadow { get { return mStageShadow; } }

    /// <summary>
    /// Cached child transforms. SetStageObject fills them all at once, and some getters below also
    /// look them up lazily on first use.
    /// </summary>
    private Transform mStageObjectFeet = null;
    private SpriteRenderer mStageShadow = null;
    private Transform mStageCenter = null;
    private Transform mStageHeadTrans = null;

    /// <summary>
    /// Anchor points for blood effects. When the model has no "bloodCenter" child, all three point
    /// at the character center instead.
    /// </summary>
    public Transform PiercingBloodPosition { get; private set; }
    public Transform BluntBloodPosition { get; private set; }
    public Transform SlashingBloodPosition { get; private set; }
    /// <summary>
    /// Can be left empty in the inspector. _doBloodSplatterEffects then instantiates it on first
    /// use and reuses it after that.
    /// </summary>
    [SerializeField]
    private SpriteMask BloodSplatterEffect = null;
    /// <summary>
    /// Every ShowOutline call destroys this and, when showing, replaces it.
    /// </summary>
    private GameObject Outline = null;
    private GameObject mTurnIndicator = null;

    /// <summary>
    /// Name of the last animation trigger. PlaySoundBasedOnLastTriggerUsed matches it against skill
    /// AnimationName values and SoundTriggerEvents keys, then clears it to "" so the sound is not
    /// played twice.
    /// </summary>
    public string LastTriggerUsed = "Awakening";
    /// <summary>
    /// Built once in Awake from SoundTriggers. It maps a trigger name to a parsed sound event.
    /// </summary>
    private Dictionary<string, FModEvents> SoundTriggerEvents = new Dictionary<string, FModEvents>();

    /// <summary>
    /// The "Render/Trigger" object. SetStageObject disables it as soon as it is found, so callers
    /// must enable it with SetMouseOverCollisionEnabled.
    /// </summary>
    public GameObject mMouseOverCollision = null;

    public GameObject[] EffectPrefabs = new GameObject[0];

    public GameObject CharacterObject { get; private set; }
    /// <summary>
    /// Assigned only when _loadPalettes has all three palette textures. It is reset to null when
    /// SetStageObject gets null.
    /// </summary>
    public PaletteSwap PaletteSwapper { get; protected set; }
    public ColorSwapper ColorSwapper { get; protected set; }


    /// <summary>
    /// FallDownHole sets this for the length of the fall. A running _moveToNewLocationGradually
    /// loop stops on it and skips its final snap and its enter-cell event.
    /// </summary>
    public bool AbortMovement = false;

    public GameObject AbilityEffects0 = null;
    public GameObject AbilityEffects1 = null;
    public GameObject AbilityEffects2 = null;

    public delegate void OnEnterCellDuringGradualMove(Cell c, BaseUnitStageObject u);

    /// <summary>
    /// Callback that FallDownHole invokes after the character lands, has taken its damage and the
    /// end-of-round block is removed.
    /// </summary>
    public delegate void FallingCb();

    private Unit mUnit = null;
    /// <summary>
    /// Lazily fetches the Unit component on this same GameObject. A missing component is not
    /// cached, so each access repeats the lookup until one exists.
    /// </summary>
    public Unit CharacterUnit
    {
        get
        {
            if (mUnit == null)
            {
                mUnit = GetStageObject().GetComponent<Unit>();
            }
            return mUnit;
        }
    }

    /// <summary>
    /// Inspector pair. soundEvent must spell an FModEvents member name exactly, because Awake
    /// parses it with Enum.Parse, which is case sensitive by default.
    /// </summary>
    [System.Serializable]
    public struct SoundsForTriggers
    {
        public string triggerName;
        public string soundEvent;
    }
    public SoundsForTriggers[] SoundTriggers = new SoundsForTriggers[0];

    /// <summary>
    /// Lazy lookup of "Render/Feet". It returns null when the model has no such child.
    /// </summary>
    public Transform StageObjectFeet { get { if (mStageObjectFeet == null) mStageObjectFeet = transform.Find("Render/Feet"); return mStageObjectFeet; } }

    /// <summary>
    /// Binds a class and sets up this same object as its own stage object for menu display.
    /// </summary>
    public void SetAsUiObject(BaseClass character)
    {
        mCharacterClass = character;
        SetStageObject(gameObject);
        CharacterSprite.sortingLayerName = "UI";
        // The chained assignment sets sortingOrder to 5 and also puts the sprite's GameObject on
        // layer 5, which is Unity's built-in UI layer.
        CharacterSprite.gameObject.layer = CharacterSprite.sortingOrder = 5;
    }

    /// <summary>
    /// Finds "Render/centerOfCharacter" on first use and resets its local scale to one, the same as
    /// SetStageObject does. A model without that child throws a NullReferenceException here.
    /// </summary>
    public Vector3 GetCenterOfCharacterWorldPos()
    {
        if (mStageCenter == null)
        {
            mStageCenter = transform.Find("Render/centerOfCharacter");
            mStageCenter.localScale = Vector3.one;
        }
        return mStageCenter.position;
    }
    public Transform GetCenterOfCharacter()
    {
        if (mStageCenter == null)
        {
            mStageCenter = transform.Find("Render/centerOfCharacter");
            mStageCenter.localScale = Vector3.one;
        }
        return mStageCenter;
    }

    /// <summary>
    /// Falls back step by step: the head transform; else the center, but only if it is already
    /// cached, because the field is tested and no lookup runs; else the root position. Any
    /// exception is logged and the root position is returned. Vector3.zero is returned only when
    /// the GameObject is gone.
    /// </summary>
    public Vector3 GetHeadOfCharacterWorldPos()
    {
        try
        {
            if (mStageHeadTrans == null)
            {
                if (mStageCenter != null)
                {
                    return GetCenterOfCharacter().position;
                }
                return transform.position;
            }
            return mStageHeadTrans.position;
        }
        catch (System.Exception e)
        {
            Debug.Log(e.Message);
            if (gameObject != null)
            {
                return transform.position;
            }
        }
        return Vector3.zero;
    }
    /// <summary>
    /// Null until SetStageObject has found "Render/head". ShowTurnIndicator parents to whatever
    /// this returns.
    /// </summary>
    public Transform GetHeadOfCharacter()
    {
        return mStageHeadTrans;
    }


    /// <summary>
    /// Looks only on the root transform. Awake, by contrast, also searches the children.
    /// </summary>
    public Rigidbody2D GetRididBody2D()
    {
        return GetStageObject().transform.GetComponent<Rigidbody2D>();
    }

    /// <summary>
    /// Makes the first Rigidbody2D it finds kinematic: on the root, else in the children, inactive
    /// ones included. Positions here are driven by tweens, not physics. It then builds the
    /// trigger-to-sound table.
    /// </summary>
    public override void Awake()
    {
        base.Awake();

        var rigidbody = GetComponent<Rigidbody2D>();
        if (!rigidbody)
        {
            rigidbody = GetComponentInChildren<Rigidbody2D>(true);
        }
        if (rigidbody)
        {
            rigidbody.bodyType = RigidbodyType2D.Kinematic;
        }

        ObstructionType = ObstructionTypeEnum.PARTIAL;

        foreach (SoundsForTriggers s in SoundTriggers)
        {
            try
            {
                // The indexer overwrites, so when two entries share a triggerName the later one
                // wins. A name that fails to parse is logged and skipped.
                SoundTriggerEvents[s.triggerName] = (FModEvents)System.Enum.Parse(typeof(FModEvents), s.soundEvent);
            }
            catch (System.Exception e)
            {
                Debug.LogError("Couldn't find a sound event = " + s.soundEvent + " | " + e.Message);
            }
        }
    }

    /// <summary>
    /// A non-null object must have "Render/character" and "Render/centerOfCharacter", or the Find
    /// results are dereferenced as null and throw. Passing null only drops the cached references
    /// and destroys nothing.
    /// </summary>
    public void SetStageObject(GameObject stageObject)
    {
        if (stageObject != null)
        {
            CharacterObject = stageObject.transform.Find("Render/character").gameObject;
            CharacterSprite = CharacterObject.GetComponent<SpriteRenderer>();

            if (CharacterClass != null)
            {
                // Palette loading runs asynchronously. PaletteSwapper stays null until the
                // coroutine finishes.
                if (CharacterClass.HasAlternativePalettes)
                {
                    StartCoroutine(_loadPalettes());
                }
            }

            // Prefers a feetCircle nested under the character sprite, so the shadow follows the
            // sprite. Otherwise it uses the one directly under Render.
            if (stageObject.transform.Find("Render/character/feetCircle") == null)
                mStageShadow = stageObject.transform.Find("Render/feetCircle").GetComponent<SpriteRenderer>();
            else
                mStageShadow = stageObject.transform.Find("Render/character/feetCircle").GetComponent<SpriteRenderer>();

            mStageObjectFeet = stageObject.transform.Find("Render/Feet");
            mStageCenter = stageObject.transform.Find("Render/centerOfCharacter");
            mStageCenter.localScale = Vector3.one;
            mStageHeadTrans = stageObject.transform.Find("Render/head");

            if (stageObject.transform.Find("Render/Light") != null)
            {
                mLight = stageObject.transform.Find("Render/Light").gameObject;
                mLight.SetActive(false);
            }
            if (stageObject.transform.Find("Render/character/bloodCenter") != null)
            {
                PiercingBloodPosition = stageObject.transform.Find("Render/character/bloodCenter/piercing");
                BluntBloodPosition = stageObject.transform.Find("Render/character/bloodCenter/blunt");
                SlashingBloodPosition = stageObject.transform.Find("Render/character/bloodCenter/slash");
            }
            else
            {
                Debug.Log("Couldn't find a place to put the characters blood anims so using their center of mass");
                SlashingBloodPosition = mStageCenter;
                PiercingBloodPosition = mStageCenter;
                BluntBloodPosition = mStageCenter;
            }

            if (CharacterClass != null)
            {
                // The shadow caster is spawned only when the VFX option equals 1. It is created at
                // the origin and parented with worldPositionStays false, so it ends up at the feet
                // transform's local origin.
                if (GlobalPrefabs.Instance.SystemOptions.VFX == 1)
                {
                    Vector3 spawnPos = mStageObjectFeet != null ? mStageObjectFeet.position : transform.position;
                    var baseObj = Loader.Instance.LoadAsset(CharacterClass.ShadowCasterPrefabLoc, BundleEnum.CharacterClasses);
                    var shadow = Instantiate(baseObj, Vector3.zero, Quaternion.identity);
                    shadow.transform.SetParent(mStageObjectFeet, false);
                }
            }

            // Picks up the mouse-over trigger and starts it disabled.
            if (stageObject.transform.Find("Render/Trigger") != null)
            {
                mMouseOverCollision = stageObject.transform.Find("Render/Trigger").gameObject;
                SetMouseOverCollisionEnabled(false);
            }
        }
        else
        {
            mStageObjectFeet = null;
            mLight = null;
            mStageShadow = null;
            CharacterSprite = null;
            mStageCenter = null;
            mStageHeadTrans = null;
            PiercingBloodPosition = null;
            BluntBloodPosition = null;
            SlashingBloodPosition = null;
            mMouseOverCollision = null;
            CharacterObject = null;
            PaletteSwapper = null;
        }
    }

    /// <summary>
    /// Loads hair, skin and outfit palettes one after another. Each loop yields every frame until
    /// the matching callback has stored its texture. It then waits for CharacterClass.StageObject
    /// to be set before applying the class's current palette indices.
    /// </summary>
    private IEnumerator _loadPalettes()
    {
        Loader.Instance.LoadDynamicImage(CharacterClass.PaletteLocationHair + ".png", _paletteHairLoadDone);
        while (hairPalette == null)
        {
            yield return true;
        }
        Loader.Instance.LoadDynamicImage(CharacterClass.PaletteLocationSkin + ".png", _paletteSkinLoadDone);
        while (skinPalette == null)
        {
            yield return true;
        }
        Loader.Instance.LoadDynamicImage(CharacterClass.PaletteLocationOutfit + ".png", _paletteOutfitLoadDone);
        while (outfitPalette == null)
        {
            yield return true;
        }
        PaletteSwapper = new PaletteSwap(CharacterSprite, skinPalette, outfitPalette, hairPalette);
        while (CharacterClass.StageObject == null)
        {
            yield return null;
        }
        // Runs before the indices are read, so the palette choice reflects any default skin it
        // sets.
        CharacterClass.UpdateDefaultSkin();
        PaletteSwapper.UpdatePalette(CharacterClass.CurrentSkinPaletteIndex,
                                                     CharacterClass.CurrentOutfitPaletteIndex,
                                                     CharacterClass.CurrentHairPaletteIndex);
    }
    /// <summary>
    /// Filled by the load callbacks below. _loadPalettes polls the hair, skin and outfit fields for
    /// non-null to know when a load is done.
    /// </summary>
    private Texture2D hairPalette;
    private Texture2D skinPalette;
    private Texture2D outfitPalette;
    private Texture2D basePalette;
    private Texture2D altPalette;
    /// <summary>
    /// Loader callbacks share the signature (sprite, meta, objects). Each keeps only the sprite's
    /// texture.
    /// </summary>
    public void _paletteBaseLoadDone(Sprite sprite, string[] meta, GameObject[] objects)
    {
        basePalette = sprite.texture;
    }
    public void _paletteAltLoadDone(Sprite sprite, string[] meta, GameObject[] objects)
    {
        altPalette = sprite.texture;
    }
    public void _paletteHairLoadDone(Sprite sprite, string[] meta, GameObject[] objects)
    {
        hairPalette = sprite.texture;
    }
    public void _paletteSkinLoadDone(Sprite sprite, string[] meta, GameObject[] objects)
    {
        skinPalette = sprite.texture;
    }
    public void _paletteOutfitLoadDone(Sprite sprite, string[] meta, GameObject[] objects)
    {
        outfitPalette = sprite.texture;
    }


    /// <summary>
    /// The "Render/Light" object, switched off by SetStageObject. ToggleLight does nothing when the
    /// model has none.
    /// </summary>
    private GameObject mLight = null;
    public void ToggleLight(bool visible)
    {
        if (mLight != null)
        {
            mLight.SetActive(visible);
        }
    }

    /// <summary>
    /// Replaces any existing indicator with the ally or enemy prefab, chosen by IsGoodGuy. It is
    /// attached to the head keeping its world position, then moved 60 units above the head's local
    /// origin. With no head the parent is null, so it sits at scene root at world (0, 60, 0).
    /// </summary>
    public void ShowTurnIndicator()
    {
        HideTurnIndicator();

        if (CharacterClass.IsGoodGuy)
        {
            mTurnIndicator = Instantiate(Loader.Instance.LoadAsset("Prefabs/UI/Combat/AllyTurnIndicator.prefab")) as GameObject;
        }
        else
        {
            mTurnIndicator = Instantiate(Loader.Instance.LoadAsset("Prefabs/UI/Combat/EnemyTurnIndicator.prefab")) as GameObject;
        }
        mTurnIndicator.transform.SetParent(GetHeadOfCharacter(), true);
        mTurnIndicator.transform.localPosition = new Vector3(0, 60, 0);
    }

    /// <summary>
    /// The field is not cleared, but Unity's overloaded equality reports a destroyed object as
    /// null, so later checks treat it as gone.
    /// </summary>
    public void HideTurnIndicator()
    {
        if (mTurnIndicator != null)
        {
            Destroy(mTurnIndicator);
        }
    }

    /// <summary>
    /// Short form. It passes endingDirectionFacing 0, isAKnockback true, endTurn false and
    /// triggerOnEnterCellCalls true to the full overload.
    /// </summary>
    public void MoveToNewLocationGradually(Cell newCell,
                                           float time = 0.25f,
                                           bool showWalkingAnimation = true,
                                           bool turnToFaceDirection = true,
                                           float delay = 0f,
                                           int bonusStagger = 0)
    {
        MoveToNewLocationGradually(newCell, time, showWalkingAnimation, turnToFaceDirection, delay, 0, true, false, true, bonusStagger);
    }

    /// <summary>
    /// Forwards with endTurn false and triggerOnEnterCellCalls true.
    /// </summary>
    public void MoveToNewLocationGradually(Cell newCell,
                                          float time,
                                          bool showWalkingAnimation,
                                          bool turnToFaceDirection,
                                          float delay,
                                          int endingDirectionFacing,
                                          bool isAKnockback)
    {
        MoveToNewLocationGradually(newCell,
                                   time,
                                   showWalkingAnimation,
                                   turnToFaceDirection,
                                   delay,
                                   endingDirectionFacing,
                                   isAKnockback,
                                   false,
                                   true);
    }

    /// <summary>
    /// Forwards with triggerOnEnterCellCalls true.
    /// </summary>
    public void MoveToNewLocationGradually(Cell newCell,
                                           float time,
                                           bool showWalkingAnimation,
                                           bool turnToFaceDirection,
                                           float delay,
                                           int endingDirectionFacing,
                                           bool isAKnockback,
                                           bool endTurn)
    {
        MoveToNewLocationGradually(newCell,
                                   time,
                                   showWalkingAnimation,
                                   turnToFaceDirection,
                                   delay,
                                   endingDirectionFacing,
                                   isAKnockback,
                                   endTurn,
                                   true);
    }

    /// <summary>
    /// Bypasses the standability and knockback-resistance tests of the full overload. It only needs
    /// a hex valid in combat and a living character.
    /// </summary>
    public void ForceMoveToNewLocationGradually(Cell newCell,
                                           float time = 0.25f,
                                           bool showWalkingAnimation = true,
                                           bool turnToFaceDirection = true,
                                           float delay = 0f,
                                           int endingDirectionFacing = 0,
                                           bool isAKnockback = false,
                                           bool endTurn = false,
                                           bool triggerOnEnterCellCalls = true)
    {
        if (newCell.ValidHexInCombat && CharacterClass != null && CharacterClass.IsAlive)
        {
            StartCoroutine(_moveToNewLocationGradually(newCell,
                                                    time,
                                                    showWalkingAnimation,
                                                    turnToFaceDirection,
                                                    delay,
                                                    endingDirectionFacing,
                                                    endTurn,
                                                    triggerOnEnterCellCalls));
        }
    }

   /// <summary>
   /// Because &amp;&amp; binds tighter than ||, the first test reads: combat inactive, OR (cell is
   /// standable, the character is alive, and it is not a resisted knockback). Outside combat the
   /// move always starts. In combat, a knockback aimed at a taken or inactive cell makes a
   /// non-resisting living unit bounce off it instead. Any other case does nothing.
   /// </summary>
   public void MoveToNewLocationGradually(Cell newCell,
                                           float time,
                                           bool showWalkingAnimation,
                                           bool turnToFaceDirection,
                                           float delay,
                                           int endingDirectionFacing,
                                           bool isAKnockback,
                                           bool endTurn,
                                           bool triggerOnEnterCellCalls,
                                           int bonusStagger = 0)
    {
        if (CombatEngineTIO.Instance.IsCombatActive == false
            || (newCell != null && newCell.CanWeStandHere && CharacterClass != null && CharacterClass.IsAlive)
            && (!isAKnockback || (isAKnockback && !CharacterClass.ResistKnockback)))
        {
            StartCoroutine(_moveToNewLocationGradually(newCell,
                                                    time,
                                                    showWalkingAnimation,
                                                    turnToFaceDirection,
                                                    delay,
                                                    endingDirectionFacing,
                                                    endTurn,
                                                    triggerOnEnterCellCalls));
        }
        else if (newCell != null && (newCell.IsTaken || !newCell.gameObject.activeInHierarchy)
                && CharacterClass != null && CharacterClass.IsAlive
                && isAKnockback && !CharacterClass.ResistKnockback)
        {
            StartCoroutine(_bounceOffHex(newCell, delay, endTurn, bonusStagger));
        }
    }

    /// <summary>
    /// Set true by ShowFriendlyFireWarning. The pulse coroutine keeps running until some caller
    /// sets it false.
    /// </summary>
    public bool ShowingFriendlyFireWarning { get; set; }
    public void ShowFriendlyFireWarning()
    {
        ShowingFriendlyFireWarning = true;

        // The guard stops a second pulse coroutine from starting while one is active.
        if (!ActiveWarningShowingRoutine)
            StartCoroutine(ShowFriendlyFireWarningAnim());
    }

    private bool ActiveWarningShowingRoutine = false;
    /// <summary>
    /// Highlights the character in the turn order, then pulses a fill overlay. Alpha is
    /// sin(t)*0.25+0.5, so it swings between 0.25 and 0.75. With t advancing at 8 per second, one
    /// cycle lasts about 0.79 s. The overlay and highlight are removed once the flag drops.
    /// </summary>
    private IEnumerator ShowFriendlyFireWarningAnim()
    {
        ActiveWarningShowingRoutine = true;

        GameObject.FindGameObjectWithTag("TurnOrder").GetComponent<TurnOrderUI>().SetHighlighted(CharacterClass, true, false);

        GameObject fillObject = GlobalPrefabs.Instance.CreateFillOnObject(CharacterObject.transform);
        SpriteOutliner outliner = fillObject.GetComponent<SpriteOutliner>();

        float timer = 0.0f;
        while (ShowingFriendlyFireWarning == true)
        {
            timer += Time.deltaTime * 8;
            outliner.SetAlpha(Mathf.Sin(timer) * 0.25f + 0.5f);
            yield return null;
        }

        Destroy(fillObject);

        GameObject.FindGameObjectWithTag("TurnOrder").GetComponent<TurnOrderUI>().SetHighlighted(CharacterClass, false, false);

        ActiveWarningShowingRoutine = false;
    }

    /// <summary>
    /// Knockback into a blocked hex. The unit lunges 120 units toward the hex in 0.12 s and hits
    /// any obstacle for 1. A unit in that cell takes 50 crushing and is staggered for
    /// 1+extraStagger. The bouncing unit then either falls into a hole or takes impact damage and
    /// tweens back.
    /// </summary>
    private IEnumerator _bounceOffHex(Cell destinationCell, float delay, bool endTurn, int extraStagger)
    {
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }

        Vector3 person1Pos = transform.position;

        // destinationCell must be a MyHexagon. Otherwise hex is null and reading its
        // OccupyingObject throws.
        MyHexagon hex = destinationCell as MyHexagon;

        Vector3 DirectionOfHex = (destinationCell.transform.position - transform.position);
        DirectionOfHex.Normalize();

        // The lunge is always 120 units along the normalized direction, whatever the distance to
        // the hex.
        Vector3 bouncedPosition = transform.position + DirectionOfHex * 120;

        TinyTween.Vector2Tween tween = new TinyTween.Vector2Tween();
        tween.Start(transform.position, bouncedPosition, 0.12f, TinyTween.ScaleFuncs.Linear);

        while (tween.State == TinyTween.TweenState.Running)
        {
            tween.Update(Time.deltaTime);
            var val = tween.CurrentValue;
            // Each tween frame lowers z by a further 10 from its current value. In DUNGEON state
            // Update recomputes z from y.
            transform.position = new Vector3(val.x, val.y, transform.position.z - 10);
            yield return 0;
        }

        #region crushing

        bool isHole = false;
        bool bounceOutOfHole = false;
        if (hex.OccupyingObject != null && hex.OccupyingObject is CombatGridObstacle)
        {
            CombatGridObstacle alt = hex.OccupyingObject as CombatGridObstacle;
            isHole = alt.IsHole;
            bounceOutOfHole = alt.BounceOutOfHole;
            alt.TakeDamage(1, null);
        }

        var crushingImpact = Instantiate(Loader.Instance.LoadAsset("Prefabs/Combat/SpriteEffects/CrushingImpact/CrushingImpact.prefab"), CharacterClass.StageObject.GetCenterOfCharacterWorldPos(), Quaternion.identity);

        if (destinationCell.Unit != null)
        {
            destinationCell.Unit.CharacterClass.TakeDamage(null, null, ResistType.CRUSHING, 50f, null, false, false, true);

            if (destinationCell.Unit != null) //Just double checked. Not sure if above line alone is sufficent
                destinationCell.Unit.CharacterClass.AddDebuff(new DebuffStaggered(destinationCell.Unit.CharacterClass, null, 1 + extraStagger), false);
        }
        #endregion

        // A hole that does not bounce units out swallows the unit. FallDownHole then brings it
        // back at its start position with no cell change.
        if (isHole && !bounceOutOfHole)
        {
            yield return FallDownHole(destinationCell, person1Pos, null, 0.0f, null);
        }
        else
        {
            ResistType dmgType = ResistType.CRUSHING;
            float dmgAmount = 100;
            // Base impact damage is 100, scaled by the PunishingTerrain mod value. For example, a
            // value of 1.5 gives 150.
            if (PartyManager.Instance.HasDungeonMod(DungeonModsEnum.PunishingTerrain))
            {
                dmgAmount *= PartyManager.Instance.GetDungeonMod(DungeonModsEnum.PunishingTerrain).Value;
            }
            //Check for an altered obstacle
            CombatGridObstacle altOBs = CombatEngineTIO.Instance.CombatObstacles.Find(d => d.Hex == destinationCell);
            // When an obstacle record exists for the hex, its damage type applies. Its size sets
            // the amount outright (Small 75, Medium 100, Large 125, Max 150), replacing the
            // mod-scaled figure.
            if (altOBs != null)
            {
                dmgType = altOBs.KnockIntoDamageType;
                switch (altOBs.KnockIntoDamageAmount)
                {
                    case SizeID.Small: dmgAmount = 75; break;
                    case SizeID.Medium: dmgAmount = 100; break;
                    case SizeID.Large: dmgAmount = 125; break;
                    case SizeID.Max: dmgAmount = 150; break;
                }
                if (altOBs.BounceOfHexFreezeForXRounds > 0 && !CharacterClass.AreWeImmune(ResistType.FREEZE))
                {
                    CharacterClass.AddDebuff(new DebuffFrozen(CharacterClass, null, altOBs.BounceOfHexFreezeForXRounds));
                }
            }

            // Units bounced out of a hole first dip 10 units over 0.05 s before taking damage.
            if (bounceOutOfHole)
            {
                tween = new TinyTween.Vector2Tween();
                tween.Start(transform.position, transform.position + new Vector3(0.0f, -10.0f, 0.0f), 0.05f, TinyTween.ScaleFuncs.Linear);

                while (tween.State == TinyTween.TweenState.Running)
                {
                    tween.Update(Time.deltaTime);
                    var val = tween.CurrentValue;
                    transform.position = new Vector3(val.x, val.y, transform.position.z - 10);
                    yield return 0;
                }
            }

            CharacterClass.TakeDamage(null, null, dmgType, dmgAmount, null, false, false, true);
            CharacterClass.AddDebuff(new DebuffStaggered(CharacterClass, null, 1), false);

            // When the target lies more than one step from the current cell, the unit lands on the
            // target's neighbour in the direction given for target to current cell. Occupancy
            // moves there, but only a living unit is placed on it.
            if (destinationCell.GetDistance(Cell) > 1)
            {
                HexDirection dir = Hexagon.GetHexDirection(destinationCell, Cell);
                destinationCell = (destinationCell as MyHexagon).GetCelInDirection(dir);
                person1Pos = destinationCell.transform.position;
                Cell.SetOccupiedObject(null);
                if (CharacterClass.IsAlive)
                {
                    destinationCell.SetOccupiedObject(this);
                    Cell = destinationCell;
                }
            }

            tween = new TinyTween.Vector2Tween();
            tween.Start(transform.position, person1Pos, 0.12f, TinyTween.ScaleFuncs.Linear);

            while (tween.State == TinyTween.TweenState.Running)
            {
                tween.Update(Time.deltaTime);
                var val = tween.CurrentValue;
                transform.position = new Vector3(val.x, val.y, transform.position.z - 10);
                yield return 0;
            }
        }
        // Snaps to the exact end point, which the tween can miss by a frame's fraction.
        transform.position = person1Pos;
        yield return new WaitForSeconds(0.2f);// Put here to let other animations to play out when bouncing out of knockback :)

        // After returning, the cell may now hold another unit or an object other than its unit. A
        // living unit is then moved to the nearest cell to its position, and its old cell's Unit
        // is cleared only if it points to this unit.
        if ((Cell.Unit != null && Cell.Unit != this) || Cell.OccupyingObject != Cell.Unit)
        {
            if (CharacterClass.IsAlive == true)
            {
                Debug.Log("we bounced off something back on the return back our cell is taken! find another spot");

                destinationCell = CombatEngineTIO.Instance.CellGrid.GetClosestCellToPosition(transform.position);
                person1Pos = destinationCell.transform.position;
                if (Cell.Unit == this)
                {
                    Cell.Unit = null;
                }
                destinationCell.SetOccupiedObject(this);
                Cell = destinationCell;

                tween = new TinyTween.Vector2Tween();
                tween.Start(transform.position, person1Pos, 0.12f, TinyTween.ScaleFuncs.Linear);

                while (tween.State == TinyTween.TweenState.Running)
                {
                    tween.Update(Time.deltaTime);
                    var val = tween.CurrentValue;
                    transform.position = new Vector3(val.x, val.y, transform.position.z - 10);
                    yield return 0;
                }
            }
        }

        #region Reset
        // Releases the dialogue system's wait on this animation, then hands the turn on when
        // asked.
        QuestAndDialogueLoader.Instance.WaitOnCharacterAnimToFinish = false;
        if (endTurn)
        {
            CombatEngineTIO.Instance.GoToNextTurn(CharacterClass);
        }
        #endregion
    }

    /// <summary>
    /// Stops the walk animation and sets AbortMovement. After 0.065 s plus extraDelay, it puts a
    /// mask 140 units above the hole and makes every child sprite visible only inside it. It then
    /// drops the unit 350 units in 0.3 s with cubic ease-in, so the unit vanishes into the hole. An
    /// end-of-round block holds the round open until the unit reappears at newPosition.
    /// </summary>
    public IEnumerator FallDownHole(Cell holeCell, Vector3 newPosition, FallingCb cb, float extraDelay, Cell newCell)
    {
        SetAnimFloat("Speed", 0.00f);
        AbortMovement = true;
        yield return new WaitForSeconds(0.065f + extraDelay);
        var maskPrefab = Loader.Instance.LoadAsset("Prefabs/Dungeons/Cave/_SCENES/Props/TempMaskForPlayer.prefab");
        GameObject holeMask = Instantiate(maskPrefab, holeCell.transform.position + new Vector3(0.0f, 140.0f, 0.0f), Quaternion.identity);
        TinyTween.Vector2Tween tween = new TinyTween.Vector2Tween();
        tween.Start(transform.position, transform.position + new Vector3(0.0f, -350.0f, 0.0f), 0.30f, TinyTween.ScaleFuncs.CubicEaseIn);

        foreach (SpriteRenderer s in CharacterClass.StageObject.transform.GetComponentsInChildren<SpriteRenderer>())
        {
            s.maskInteraction = SpriteMaskInteraction.VisibleInsideMask;
        }

        ShortGuid blockResumeTurnGuid = CombatEngineTIO.Instance.AddEndOfRoundBlock("hole anim");

        while (tween.State == TinyTween.TweenState.Running)
        {
            tween.Update(Time.deltaTime);
            Vector2 val = tween.CurrentValue;
            transform.position = new Vector3(val.x, val.y, transform.position.z - 10);
            yield return 0;
        }

        // Parks the unit far outside the play area for the 0.7 s pause, so it is not seen.
        transform.position = new Vector3(9999.0f, 9999.0f, 9999.0f);

        yield return new WaitForSeconds(0.7f);

        Destroy(holeMask);
        transform.position = newPosition;
        // Occupancy moves only when a new cell is given. Otherwise the unit keeps its old cell and
        // reappears at newPosition.
        if (newCell != null)
        {
            Cell.SetOccupiedObject(null);
            newCell.SetOccupiedObject(this as IGridObject);
            Cell = newCell;
        }

        // Landing costs 100 crushing, scaled by PunishingTerrain the same way as a bounce, plus
        // one round of Disabled.
        float damageAmount = 100;
        if (PartyManager.Instance.HasDungeonMod(DungeonModsEnum.PunishingTerrain))
        {
            damageAmount *= PartyManager.Instance.GetDungeonMod(DungeonModsEnum.PunishingTerrain).Value;
        }
        CharacterClass.TakeDamage(null, null, ResistType.CRUSHING, damageAmount, null, false, false, true);
        CharacterClass.AddDebuff(new DebuffDisabled(CharacterClass, null, 1));

        foreach (SpriteRenderer s in CharacterClass.StageObject.transform.GetComponentsInChildren<SpriteRenderer>())
        {
            s.maskInteraction = SpriteMaskInteraction.None;
        }
        // Removed only after damage and masks are restored, so the round cannot end mid-fall.
        CombatEngineTIO.Instance.RemoveEndOfRoundBlock(blockResumeTurnGuid);
        if (cb != null)
        {
            cb();
        }

        AbortMovement = false;
    }

    /// <summary>
    /// Interrupts casting for the listed resist types, waits out the delay, faces and animates,
    /// then tweens linearly to the destination. After the tween it leaves the old cell (exit event)
    /// and occupies the new one. The final snap and enter event are skipped when AbortMovement was
    /// raised, for example by a fall.
    /// </summary>
    private IEnumerator _moveToNewLocationGradually(Cell destinationCell,
                                          float time,
                                          bool showWalkingAnimation,
                                          bool turnToFaceDirection,
                                          float delay,
                                          int endingDirectionFacing,
                                          bool endTurn,
                                          bool triggerOnEnterCellCalls)
    {
        List<ResistType> cancelList =
            new List<ResistType>() { ResistType.TAUNT, ResistType.CHARM, ResistType.SLEEP, ResistType.FREEZE };
        CharacterClass.InterruptCasting(cancelList);
        if (delay > 0.0f)
        {
            yield return new WaitForSeconds(delay);
        }

        Vector3 startPosition = transform.position;
        Vector3 endPosition = destinationCell.transform.position;

        // Compares against the current cell's x, not the transform's. For example, destination x
        // 300 and cell x 200 face right. Equal x faces left.
        bool facingRight = (endPosition.x > Cell.transform.position.x);

        if (turnToFaceDirection)
        {
            SetFacing(facingRight);
        }

        if (showWalkingAnimation)
        {
            SetAnimFloat("Speed", 1);
        }

        // A time of zero or less skips the tween, so the unit jumps at the final snap.
        if (time > 0.0f)
        {
            TinyTween.Vector2Tween tween = new TinyTween.Vector2Tween();
            tween.Start(transform.position, endPosition, time, TinyTween.ScaleFuncs.Linear);
            List<Cell> cellsHit = new List<Cell>();
            cellsHit.Add(Cell);
            float rTime = 0;
            while (tween.State == TinyTween.TweenState.Running && !AbortMovement)
            {
                rTime += Time.deltaTime;
                tween.Update(Time.deltaTime);
                var val = tween.CurrentValue;
                transform.position = new Vector3(val.x, val.y, transform.position.z - 10);

                // Each frame, the nearest cell is found. The first time the path crosses a cell
                // other than the start or the destination, an enter event fires for it. The
                // destination's event fires once, after arrival.
                if (triggerOnEnterCellCalls)
                {
                    rTime = 0;
                    Cell closestCellToMe = CombatEngineTIO.Instance.CellGrid.GetClosestCellToPosition(transform.position, false);
                    if (destinationCell != closestCellToMe && !cellsHit.Contains(closestCellToMe))
                    {
                        EventManager.Instance.TriggerOnEnterCombatCellEvent(closestCellToMe, CharacterClass);
                        cellsHit.Add(closestCellToMe);
                    }
                }
                yield return 0;
            }
        }
        if (showWalkingAnimation)
        {
            SetAnimFloat("Speed", 0);
        }

        // 0 keeps the current facing, 1 faces right, and any other value faces left.
        if (endingDirectionFacing != 0)
        {
            SetFacing(endingDirectionFacing == 1);
        }

        Cell destCell = destinationCell;
        // The current Cell must be a MyHexagon, or mh is null and the next call throws.
        MyHexagon mh = Cell as MyHexagon;
        mh.MarkAsTurnover();
        mh.HideAll();
        //If there is not an obstacle on this hex and this unit set as the unit in this mnot remove them from the hex. Some abilities like Invulnerable team need this to work :(
        if (mh.Obstacle == null)
        {
            if (mh.Unit != null)
            {
                if (mh.Unit.CharacterClass == CharacterClass)
                {
                    Cell.SetOccupiedObject(null);
                }
            }
        }

        EventManager.Instance.TriggerOnExitCombatCellEvent(Cell, CharacterClass);
        Cell = destCell;
        // A unit that died on the way is not registered on the destination cell.
        if (CharacterClass.IsAlive)
            Cell.SetOccupiedObject(CharacterClass.StageObject);

        QuestAndDialogueLoader.Instance.WaitOnCharacterAnimToFinish = false;

        if (!AbortMovement)
        {
            transform.position = Cell.transform.position;
            EventManager.Instance.TriggerOnEnterCombatCellEvent(Cell, CharacterClass);
        }
        if (endTurn)
        {
            CombatEngineTIO.Instance.GoToNextTurn(CharacterClass);
        }
    }

    public GameObject GetStageObject()
    {
        return gameObject;
    }

    /// <summary>
    /// Throws when the first child has no "SpeechBubble" child.
    /// </summary>
    public virtual Vector3 GetPositionOfSpeechBubble()
    {
        return GetStageRenderTransform().Find("SpeechBubble").position;
    }

    /// <summary>
    /// Relies on child order: the render root must be child 0.
    /// </summary>
    public Transform GetStageRenderTransform()
    {
        return gameObject.transform.GetChild(0);
    }

    public Transform GetStageObjectCharacterTransform()
    {
        return gameObject.transform;
    }

    /// <summary>
    /// Local position, so it is relative to the parent, unlike GetPosition.
    /// </summary>
    public Vector3 GetStagePosition()
    {
        return GetStageObjectCharacterTransform().localPosition;
    }

    /// <summary>
    /// Point 50 units above the root, for the camera to focus on.
    /// </summary>
    public Vector3 GetCameraFocusPosition()
    {
        Vector3 pos = GetStageObjectCharacterTransform().position;
        pos.y += 50.0f;
        return pos;
    }
    /// <summary>
    /// Returns true is facing right | False is facing left
    /// </summary>
    public virtual bool IsFacingRight
    {
        get
        {
            return transform.localScale.x > 0;
        }
    }
    /// <summary>
    /// Only the sign of x scale changes and its magnitude is kept, so repeated calls with the same
    /// value change nothing.
    /// </summary>
    public void SetFacing(bool facingRight)
    {
        Vector3 scale = transform.localScale;
        if (facingRight)
        {
            scale.x = Mathf.Abs(scale.x);
        }
        else
        {
            scale.x = Mathf.Abs(scale.x) * -1;
        }
        transform.localScale = scale;
    }

    public Vector3 GetPosition()
    {
        return GetStageObjectCharacterTransform().position;
    }

    /// <summary>
    /// Null when the model has no "Render/Collision" child.
    /// </summary>
    public GameObject GetCollisionCircle()
    {
        Transform collider = GetStageObjectCharacterTransform().Find("Render/Collision");
        if (collider != null)
        {
            return collider.gameObject;
        }
        return null;
    }

    public void SetMouseOverCollisionEnabled(bool enabled)
    {
        // Unity's bool conversion skips a missing or destroyed trigger object.
        if (mMouseOverCollision) mMouseOverCollision.SetActive(enabled);
    }

    public void DisableCollision()
    {
        GameObject col = GetCollisionCircle();
        if (col != null)
        {
            col.SetActive(false);
        }
        if (CombatEngineTIO.Instance.IsCombatActive)
        {
        }
    }

    /// <summary>
    /// Looked up on every call. It throws when "Render/character" is absent and returns null when
    /// that object has no Animator.
    /// </summary>
    public Animator GetAnimator()
    {
        return GetStageObject().transform.Find("Render/character").GetComponent<Animator>();
    }

    public void ShowOutline(bool visible)
    {
        // Default highlight is cyan and flashing.
        ShowOutline(visible, Color.cyan, true);
    }

    /// <summary>
    /// Drops any current outline and mirrors the state in the turn-order UI; cyan sets that UI's
    /// third flag. Hiding clears mOutlineFlashing, which ends the flash loop. Showing creates a
    /// fresh outline in the given color and starts flashing if no flash loop is running.
    /// </summary>
    public void ShowOutline(bool visible, Color color, bool flash = true)
    {
        Destroy(Outline);

        GameObject.FindGameObjectWithTag("TurnOrder").GetComponent<TurnOrderUI>().SetHighlighted(CharacterClass, visible, color == Color.cyan ? true : false);

        if (!visible)
        {
            mOutlineFlashing = false;
        }
        else
        {
            Outline = GlobalPrefabs.Instance.CreateOutlineOnObject(CharacterObject.transform);
        }

        if (Outline != null)
        {
            Outline.GetComponent<SpriteOutliner>().SetColor(color);
        }

        if (visible && flash && !mOutlineFlashing)
        {
            StartCoroutine(FlashOutline(color));
        }
    }

    bool mOutlineFlashing = false;

    /// <summary>
    /// Outline power swings between 1.7 and 2.7, as sin(t)*0.5+2.2 with t rising 5 per second. The
    /// loop ends when ShowOutline hides the outline.
    /// </summary>
    private IEnumerator FlashOutline(Color color)
    {
        mOutlineFlashing = true;
        SpriteOutliner spriteOutline = Outline.GetComponent<SpriteOutliner>();
        float timer = 0.0f;
        while (mOutlineFlashing)
        {
            timer += Time.deltaTime * 5;
            spriteOutline.SetPower(Mathf.Sin(timer) * 0.5f + 2.2f);
            yield return null;
        }
    }

    /// <summary>
    /// A skill whose AnimationName equals the last trigger takes priority. Only the first match
    /// plays, as a hit sound or its normal audio. Otherwise the trigger table is consulted. In
    /// every case the trigger is cleared afterwards.
    /// </summary>
    public void PlaySoundBasedOnLastTriggerUsed(bool isAnAttackHitSound = false)
    {
        bool playedSoundFromAbility = false;
        if (CharacterClass != null)
        {
            foreach (BaseSkill b in CharacterClass.GetSkills())
            {
                if (b.AnimationName == LastTriggerUsed)
                {
                    if (isAnAttackHitSound)
                    {
                        b.PlayHitLandedSound();
                    }
                    else
                    {
                        b.OnPlayAudio();
                    }
                    playedSoundFromAbility = true;
                    break;
                }
            }
        }

        if (!playedSoundFromAbility && LastTriggerUsed != null && LastTriggerUsed != "" && SoundTriggerEvents.ContainsKey(LastTriggerUsed))
        {
            FModEvents e = SoundTriggerEvents[LastTriggerUsed];

            // FModEvents.Count acts as a "no sound" entry in the table.
            if (e != FModEvents.Count)
            {
                FModSounds.Instance.PlayOneShot(e, transform.position);
            }
        }

        LastTriggerUsed = "";
    }

    /// <summary>
    /// Safe when the character object has no Animator, but GetAnimator still throws when
    /// "Render/character" is missing.
    /// </summary>
    public void SetAnimFloat(string anim, float val)
    {
        Animator a = GetAnimator();
        if (a != null)
        {
            a.SetFloat(anim, val);
        }
    }

    public void DoBloodSplatterEffects()
    {
        StartCoroutine(_doBloodSplatterEffects());
    }

    /// <summary>
    /// On first use it creates the splatter mask under the character at local z -5. The tween runs
    /// from 1.5 to 0 over 2.5 s and alpha is capped at 0.75, so alpha holds 0.75 for the first 1.25
    /// s, then fades to 0 at 2.5 s. The mask copies the current sprite every frame so it follows
    /// the animation.
    /// </summary>
    private IEnumerator _doBloodSplatterEffects()
    {
        if (CharacterSprite != null)
        {
            if (BloodSplatterEffect == null)
            {
                BloodSplatterEffect = Instantiate(GlobalPrefabs.Instance.BloodSplatterOnCharacterEffect, CharacterObject.transform).GetComponent<SpriteMask>();
                BloodSplatterEffect.transform.localPosition = new Vector3(0, 0, -5);
                BloodSplatterEffect.gameObject.SetActive(false);
            }
            TinyTween.FloatTween tween = new TinyTween.FloatTween();
            tween.Start(1.5f, 0.0f, 2.5f, TinyTween.ScaleFuncs.Linear);

            SpriteRenderer[] children = BloodSplatterEffect.gameObject.GetComponentsInChildren<SpriteRenderer>();

            BloodSplatterEffect.gameObject.SetActive(true);
            while (tween.State == TinyTween.TweenState.Running)
            {
                tween.Update(Time.deltaTime);
                Color c;
                foreach (SpriteRenderer child in children)
                {
                    c = child.color;
                    c.a = Mathf.Min(0.75f, tween.CurrentValue);
                    child.color = c;
                }

                BloodSplatterEffect.sprite = CharacterSprite.sprite;
                yield return null;
            }
            BloodSplatterEffect.gameObject.SetActive(false);
        }
    }

    public bool AllowOffscreenPointer = true;

    /// <summary>
    /// Restarts the "Loop" state at time 0 on layer 0 for every pointer of the living party and of
    /// the enemies, so all pointers pulse in step.
    /// </summary>
    public static void ResetAllOffScreenPointersToFirstFrame()
    {
        foreach (BaseClass bc in PartyManager.Instance.GetCurrentAliveParty())
        {
            if (bc.StageObject != null && bc.StageObject.OffScreenPointer != null)
            {
                bc.StageObject.OffScreenPointer.GetComponentInChildren<Animator>().Play("Loop", 0, 0);
            }
        }
        foreach (BaseEnemy bc in CombatEngineTIO.Instance.GetEnemies())
        {
            if (bc.StageObject != null && bc.StageObject.OffScreenPointer != null)
            {
                bc.StageObject.OffScreenPointer.GetComponentInChildren<Animator>().Play("Loop", 0, 0);
            }
        }

    }
    /// <summary>
    /// Runs only in DUNGEON state. It sets depth from height, z = 0.5*localY + 0.5*AdditionalZ; for
    /// example localY 200 and AdditionalZ 10 give z 105. In active combat, a living unit outside
    /// the camera view gets an edge pointer.
    /// </summary>
    private void Update()
    {
        if (GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON)
        {
            transform.position = new Vector3(transform.position.x, transform.position.y, (transform.localPosition.y * 0.5f) + (AdditionalZ * 0.5f));

            if (canvasRT == null)
            {
                GameObject canvasObj = GameObject.FindGameObjectWithTag("Canvas");
                if (canvasObj != null)
                {
                    canvasRT = canvasObj.transform as RectTransform;
                }
            }

            // Uses the canvas size when a canvas tagged "Canvas" exists, else the screen size.
            float width = canvasRT != null ? canvasRT.sizeDelta.x : Utility.ScreenWidth;
            float height = canvasRT != null ? canvasRT.sizeDelta.y : Utility.ScreenHeight;

            if (CombatEngineTIO.Instance != null && CombatEngineTIO.Instance.IsCombatActive && mStageCenter != null && CharacterClass != null && CharacterClass.IsAlive && AllowOffscreenPointer)
            {
                var LeftScreen = CameraAnimManager.Instance.CameraPosition.x - width / 2;
                var BottomScreen = CameraAnimManager.Instance.CameraPosition.y - height / 2;

                float ourPointerRot = offScreenPointerRot;
                float HalfScreen = width / 2;

                // Edges are tested in order right, left, bottom, top, and the first match wins.
                // For example, camera x 0 and width 1920 put the left edge at -960, so x 1000 lies
                // past the right edge and the pointer sits at canvas x 1810.
                if (transform.position.x > LeftScreen + width)
                {
                    ourPointerRot = 0;
                    if (OffScreenPointer == null)
                    {
                        OffScreenPointer = Instantiate(CharacterClass.IsGoodGuy ? TioDungeons.Instance.CharacterPointerAllyPrefab : TioDungeons.Instance.CharacterPointerEnemyPrefab, CombatEngineTIO.Instance.CombatUi);
                        // New pointers are placed first among CombatUi's children. The bottom and
                        // top branches skip this step.
                        OffScreenPointer.transform.SetAsFirstSibling();
                        ResetAllOffScreenPointersToFirstFrame();
                    }

                    OffScreenPointer.transform.localScale = Vector3.one;
                    RectTransform sRT = CombatEngineTIO.Instance.CombatUi.GetComponentInParent<Canvas>().GetComponent<RectTransform>();
                    Vector2 screenPosInCanvasSpace = Utility.GetScreenPosFromWorldPosWithCanvas(transform.position, sRT);
                    // This local is the pointer's own RectTransform, not the canvas held in the
                    // field of the same name.
                    RectTransform canvasRT = OffScreenPointer.GetComponent<RectTransform>();
                    canvasRT.anchoredPosition = new Vector2(width - 110, screenPosInCanvasSpace.y);

                }
                else if (transform.position.x - 50 < LeftScreen)
                {
                    ourPointerRot = 0;
                    if (OffScreenPointer == null)
                    {
                        OffScreenPointer = Instantiate(CharacterClass.IsGoodGuy ? TioDungeons.Instance.CharacterPointerAllyPrefab : TioDungeons.Instance.CharacterPointerEnemyPrefab, CombatEngineTIO.Instance.CombatUi);
                        OffScreenPointer.transform.SetAsFirstSibling();
                        ResetAllOffScreenPointersToFirstFrame();
                    }

                    RectTransform sRT = CombatEngineTIO.Instance.CombatUi.GetComponentInParent<Canvas>().GetComponent<RectTransform>();
                    Vector2 screenPosInCanvasSpace = Utility.GetScreenPosFromWorldPosWithCanvas(transform.position, sRT);
                    // Mirroring the x scale turns the pointer to face left.
                    OffScreenPointer.transform.localScale = new Vector3(-1, 1, 1);
                    RectTransform canvasRT = OffScreenPointer.GetComponent<RectTransform>();
                    canvasRT.anchoredPosition = new Vector2(160, screenPosInCanvasSpace.y);

                }
                else if (transform.position.y + 80 < BottomScreen)
                {
                    ourPointerRot = 270;
                    if (OffScreenPointer == null)
                    {
                        OffScreenPointer = Instantiate(CharacterClass.IsGoodGuy ? TioDungeons.Instance.CharacterPointerAllyPrefab : TioDungeons.Instance.CharacterPointerEnemyPrefab, CombatEngineTIO.Instance.CombatUi);
                        ResetAllOffScreenPointersToFirstFrame();
                    }
                    OffScreenPointer.transform.localScale = Vector3.one;
                    RectTransform sRT = CombatEngineTIO.Instance.CombatUi.GetComponentInParent<Canvas>().GetComponent<RectTransform>();
                    Vector2 screenPosInCanvasSpace = Utility.GetScreenPosFromWorldPosWithCanvas(transform.position, sRT);
                    float yPoint = (screenPosInCanvasSpace.x >= (HalfScreen - 400) && screenPosInCanvasSpace.x <= (HalfScreen + 400)) ? 170 : 40;
                    RectTransform canvasRT = OffScreenPointer.GetComponent<RectTransform>();
                    canvasRT.anchoredPosition = new Vector2(screenPosInCanvasSpace.x, yPoint);
                }

                else if (transform.position.y > BottomScreen + height)
                {
                    ourPointerRot = 90;
                    if (OffScreenPointer == null)
                    {
                        OffScreenPointer = Instantiate(CharacterClass.IsGoodGuy ? TioDungeons.Instance.CharacterPointerAllyPrefab : TioDungeons.Instance.CharacterPointerEnemyPrefab, CombatEngineTIO.Instance.CombatUi);
                        ResetAllOffScreenPointersToFirstFrame();
                    }
                    OffScreenPointer.transform.localScale = Vector3.one;
                    RectTransform sRT = CombatEngineTIO.Instance.CombatUi.GetComponentInParent<Canvas>().GetComponent<RectTransform>();
                    Vector2 screenPosInCanvasSpace = Utility.GetScreenPosFromWorldPosWithCanvas(transform.position, sRT);
                    float yPoint = 155;
                    RectTransform canvasRT = OffScreenPointer.GetComponent<RectTransform>();
                    canvasRT.anchoredPosition = new Vector2(screenPosInCanvasSpace.x, height - yPoint);
                }
                else if (OffScreenPointer != null)
                {
                    Destroy(OffScreenPointer);
                    OffScreenPointer = null;
                }

                if (OffScreenPointer != null)
                {
                    // LookRotation(forward) is the identity, so only the z rotation applies. A
                    // change of side resyncs every pointer's animation.
                    var lookRotation = Quaternion.LookRotation(Vector3.forward);
                    lookRotation *= Quaternion.Euler(0, 0, ourPointerRot);
                    OffScreenPointer.GetComponent<RectTransform>().localRotation = lookRotation;
                    if(offScreenPointerRot != ourPointerRot)
                    {
                        ResetAllOffScreenPointersToFirstFrame();
                    }
                    offScreenPointerRot = ourPointerRot;
                }
            }
            else if (OffScreenPointer != null)
            {
                Destroy(OffScreenPointer);
                OffScreenPointer = null;
            }
        }
    }
    private RectTransform canvasRT = null;
    private GameObject OffScreenPointer = null;
    /// <summary>
    /// The rotation used last frame. A new value differing from it triggers the resync above.
    /// </summary>
    private float offScreenPointerRot = 0;

    /// <summary>
    /// Only works in combat, on this unit's own turn, when undo is allowed, and while the grid
    /// awaits input or has an ability selected. It returns without effect while any living party
    /// member is still moving. Otherwise this unit and every other moved party member go back to
    /// their start-of-turn cells and facing.
    /// </summary>
    public void AttemptUndoMovement()
    {
        if (CombatEngineTIO.Instance.IsCombatActive && (CombatEngineTIO.Instance.GetCurrentCharactersTurn()) == CharacterClass && CharacterClass.CanUndoMovement)
        {
            {
                if (CombatEngineTIO.Instance.CellGrid.CellGridState is CellGridStateWaitingForInput || CombatEngineTIO.Instance.CellGrid.CellGridState is CellGridStateAbilitySelected)
                {
                    if (!isMoving)
                    {
                        #region Make sure everyone else did their undo
                        foreach (BaseClass bc in PartyManager.Instance.GetCurrentAliveParty())
                        {
                            if (bc != null && bc.StageObject != null && bc.StageObject.isMoving)
                            {
                                // We should let the above statement bail things if someone is moving
                                // If someone IS still moving then its because we may have 2 people with
                                // the undo option. SO we should let the persons with 'undo' do the undo
                                // This means its possible to only have one person per party with 'undo'
                                return;
                            }
                        }

                        #endregion

                        if (CellAtStartOfTurn != null)
                        {
                            // Switching to the waiting state here, before cells change, comes
                            // first. _FinishedUndo later re-selects the unit.
                            CombatEngineTIO.Instance.CellGrid.CellGridState = new CellGridStateWaitingForInput(CombatEngineTIO.Instance.CellGrid, this);

                            #region Move everyone through the process
                            CombatEngineTIO.Instance.RemoveMovedCharacter(CharacterClass);

                            // Effects on a tile get OnUndoMovement with false when a unit is
                            // lifted off it and with true when it is put back on.
                            if (CombatEngineTIO.Instance.EffectedTiles.Find(d => d.OurCell == Cell) != null)
                            {
                                foreach (EffectedTile et in CombatEngineTIO.Instance.EffectedTiles.FindAll(d => d.OurCell == Cell))
                                {
                                    et.OnUndoMovement(CharacterClass, false);
                                }
                            }

                            Cell.MarkAsTurnover();
                            Cell.SetOccupiedObject(null);
                            Cell = CellAtStartOfTurn;
                            Cell.SetOccupiedObject(this);
                            Cell.MarkAsCurrentTurn();
                            // Movement points are refilled from the current MOV sub-stat,
                            // converted to whole points with Utility.RoundToInt.
                            MovPointsRemaining = Utility.RoundToInt(CharacterClass.GetCurrentSubStat(CharacterEnums.CharacterSubStats.MOV));

                            if (CombatEngineTIO.Instance.EffectedTiles.Find(d => d.OurCell == Cell) != null)
                            {
                                foreach (EffectedTile et in CombatEngineTIO.Instance.EffectedTiles.FindAll(d => d.OurCell == Cell))
                                {
                                    et.OnUndoMovement(CharacterClass, true);
                                }
                            }
                            CharacterClass.StageObject.SetFacing(FacingRightOnStartOfTurn);
                            transform.position = Cell.transform.position;
                            CharacterClass.PreventSprintThisTurn = false;
                            GameObject.Find("Canvas/CombatUI/Skillbar").GetComponent<SkillbarUI>().SetCurrentlySelectedCharacter(CharacterClass);

                            foreach (BaseClass bc in PartyManager.Instance.GetCurrentAliveParty())
                            {
                                if (bc != CharacterClass)
                                {
                                    // Only members whose cell differs from their start cell, with
                                    // both cells set, are moved back.
                                    if (bc.StageObject.CellAtStartOfTurn != bc.StageObject.Cell && bc.StageObject.CellAtStartOfTurn != null && bc.StageObject.Cell != null)
                                    {
                                        #region Place all other persons back
                                        #region trigger events for persons
                                        if (CombatEngineTIO.Instance.EffectedTiles.Find(d => d.OurCell == bc.StageObject.Cell) != null)
                                        {
                                            foreach (EffectedTile et in CombatEngineTIO.Instance.EffectedTiles.FindAll(d => d.OurCell == bc.StageObject.Cell))
                                            {
                                                et.OnUndoMovement(bc, false);
                                            }
                                        }
                                        #endregion
                                        bc.StageObject.Cell.SetOccupiedObject(null);
                                        bc.StageObject.Cell = bc.StageObject.CellAtStartOfTurn;
                                        bc.StageObject.Cell.SetOccupiedObject(bc.StageObject);
                                        bc.StageObject.SetFacing(bc.StageObject.FacingRightOnStartOfTurn);
                                        bc.StageObject.transform.position = bc.StageObject.Cell.transform.position;
                                        #region trigger events for persons
                                        if (CombatEngineTIO.Instance.EffectedTiles.Find(d => d.OurCell == bc.StageObject.Cell) != null)
                                        {
                                            foreach (EffectedTile et in CombatEngineTIO.Instance.EffectedTiles.FindAll(d => d.OurCell == bc.StageObject.Cell))
                                            {
                                                et.OnUndoMovement(bc, true);
                                            }
                                        }
                                        #endregion
                                        #endregion
                                    }
                                }
                            }
                            // Flanking is recomputed once, after every unit is back in place.
                            CombatEngineTIO.Instance.CheckIfCharactersAreFlanked();
                            #endregion

                            CharacterClass.StoppedMoving();
                            // The finishing coroutine runs on SystemsManager, not on this
                            // component.
                            SystemsManager.Instance.StartChildCoroutine(_FinishedUndo());
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// After 0.25 s the grid returns to the unit-selected state for this unit, which rebuilds its
    /// movement range, then the undo event fires.
    /// </summary>
    private IEnumerator _FinishedUndo()
    {
        yield return new WaitForSeconds(0.25f);

        //At this point re-shove in the movement options (Since its possible the movement cell range was lost in the shenanigans :) )
        CombatEngineTIO.Instance.CellGrid.CellGridState = new CellGridStateUnitSelected(CombatEngineTIO.Instance.CellGrid, this);
        EventManager.Instance.TriggerPlayerUndoMovement(CharacterClass);
    }

}
