/*
 * Runs one hex-grid battle from start to finish. StartCombat resets the per-fight state, positions
 * the grid and starts PostCombatFieldSetup, which spawns enemy stage objects and health overlays,
 * plays music and intro effects, and calls mCellGrid.StartGame. After deployment,
 * FinishedDeployment and CellGridFinishedSetup prepare the first turn. Each turn,
 * CalculateTurnOrder rebuilds mTurnOrder from speed, ActedThisRound, delayed entries, channel ends
 * and hazards, and makes index 0 the current actor. GoToNextTurn then waits in
 * CoroutineGoToNextTurn on end-of-round blockers, dialogue, camera and death animations before it
 * ends combat or hands back to the grid. Animation events reach the selected skill through
 * mQueuedAbility, and EndCombat clears most of the shared lists for the next encounter.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.UI;
using UnityEngine.SceneManagement;
using I2.Loc;
using TIO;
using TIO.Quests;
using TMPro;
using UnityEngine.UI;

/**
 * This class manages the combat process.
 * */
public class CombatEngineTIO : InputHandlerBase
{
	private static CombatEngineTIO _instance;
	
	/// <summary>
	/// Cached in Awake and kept inactive until StartCombat activates it; CheckForEndOfDungeon
	/// deactivates it again after each fight.
	/// </summary>
	private CellGrid mCellGrid = null;
	/// <summary>
	/// The skill the current character has selected or is executing. The animation callbacks
	/// (OnAttackLanded, OnAttackAnimComplete and the audio hooks) forward to it and only log a
	/// warning when it is null. CancelAbility, _GoToNextTurn, CalculateTurnOrder and EndCombat
	/// clear it.
	/// </summary>
	private BaseSkill mQueuedAbility = null;

	[SerializeField] private ExtraCombatInfoUI ExtraCombatInfo;
	[SerializeField] private GameObject DeathBloodSpray;
	
	[SerializeField] private GameObject VoidPortalPrefab;
	[SerializeField] public GameObject BalladeerBattleChords;
	
	/// <summary>
	/// Lazily resolves the singleton with FindObjectOfType on first access. Unity's implicit bool
	/// on UnityEngine.Object is false for a destroyed object, so a destroyed cached instance is
	/// looked up again rather than returned.
	/// </summary>
	public static CombatEngineTIO Instance => _instance ? _instance : _instance = FindObjectOfType(typeof(CombatEngineTIO)) as CombatEngineTIO;
	public BaseSkill QueuedAbility => mQueuedAbility;
	public CombatState CurrentCombatState => mCombatState;
	public HexDirection AimDirection { get; private set; }
	
	/// <summary>
	/// WAITING during setup, animations and forced abilities; CHOOSE_ACTION at the start of a turn;
	/// CHOOSE_TARGET after UseAbility has queued a skill.
	/// </summary>
	private CombatState mCombatState;
	private CombatEncounter mCurrentCombatEncounter = null;
	private AudioClip[] mCombatAudio;
	
	[SerializeField] public CanvasGroup[] CanvasGroupsToShowHideWhenUiHidden;
	[SerializeField] public Transform CombatUi;
	public bool IsBossEncounter = false;

	/// <summary>
	/// The visible and working turn order. Index 0 is the entry whose turn it is. Entries can be
	/// characters, NewRoundTurnorderObj round separators, TurnOrderHazard, ChannelingDelayObject or
	/// TurnOrderDelayTurnCalculationObject. CalculateTurnOrder replaces the whole list each time it
	/// runs, and TurnOrderUI is handed the same list reference.
	/// </summary>
	private List<TurnOrderCalculationObject> mTurnOrder = new List<TurnOrderCalculationObject>();
	private List<BaseEnemy> mEnemies = new List<BaseEnemy>();
	/// <summary>
	/// Reset to a fresh list by StartCombat. OnCharactersDeath adds to both this list and
	/// mDefeatedEnemies, which this class never resets and which OnCombatVisualsHidden,
	/// GetCharacterClassFromObject and CheckForEndOfDungeon walk.
	/// </summary>
	public List<BaseEnemy> mDefeatedEnemiesInCurrentEncounter = new List<BaseEnemy>();
	public List<BaseEnemy> mDefeatedEnemies = new List<BaseEnemy>();
	/// <summary>
	/// Starts as a copy of the alive party in StartCombat. Party members leave it through
	/// OnCharactersDeath or RemoveFromCurrentCombatAlive.
	/// </summary>
	public List<BaseClass> ActiveCharactersInCombat = new List<BaseClass>();
	
	// For area of effect stuff I guess
	public List<EffectedTile> EffectedTiles = new List<EffectedTile>();
	/// <summary>
	/// Markers created by CalculateLineOfSight and destroyed by ClearLineOfSightObjects. The
	/// partial list also holds the half-damage markers for adjacent opponents, and
	/// IsPartiallyBlockedCell searches it by Cell.
	/// </summary>
	public List<GameObject> LineOfSightObjects = new List<GameObject>();
	public List<GameObject> PushPullObjects = new List<GameObject>();
	public List<PartialLoSBlockedCell> PartialLineOfSightObjects = new List<PartialLoSBlockedCell>();
	/// <summary>
	/// PositionCellGrid compares this case-insensitively with "left" and "right"; EndCombat empties
	/// it.
	/// </summary>
	public string ForcedCombatSide = "";
	/// <summary>
	/// Consumed by CalculateTurnOrder at round boundaries, at most one event per boundary;
	/// EndCombat clears any left over.
	/// </summary>
	public List<MidCombatEvent> MidCombatEvents = new List<MidCombatEvent>();
	/// <summary>
	/// DelayOfCombat only acts on the entry "Drunk"; EndCombat resets the list.
	/// </summary>
	public List<string> StartOfCombatDebuffsForEnemies = new List<string>();

	/// <summary>
	/// Set by StartCombat and cleared by EndCombat. GoToNextTurn(float), UpdateTargetUI,
	/// RefreshTargetUI, GetCurrentCharactersTurnIfInCombat and the key handling in Update all check
	/// it.
	/// </summary>
	public bool IsCombatActive = false;
	private SkillbarUI mSkillBarObject;
	private PlayerTeamStatsUI mPlayerTeamStats;
	private EnemyTeamStatsUI mEnemyTeamStats;
	private TargetStatsUI mTargetUI;
	public bool OverrideCannotMiss = false;
	public bool OverrideDisableStatMods = false;
	public bool CellHoverLogicHandledAlready = false; //to quickly solve a issue involving potion AoE hover display vs the normal display
	private List<CombatActionOnAnotherTurn> mCombatActionsOnStartOfTurn = new List<CombatActionOnAnotherTurn>();
	/// <summary>
	/// While this list is not empty, CoroutineGoToNextTurn keeps polling and the next turn does not
	/// start. Entries come from AddEndOfRoundBlock and are removed by guid or by their own expiry
	/// time.
	/// </summary>
	private List<CodeBlocker> mEndOfRoundBlocks = new List<CodeBlocker>();
	private Transform mTurnSpotlight;
	/// <summary>
	/// Makes PositionCellGrid choose the combat side only once per fight; EndCombat resets it.
	/// _addVoidPortal also waits on it.
	/// </summary>
	private bool IsSideSelectedYet = false;
	private GameObject mObjectiveTracker;
	/// <summary>
	/// CoroutineGoToNextTurn waits while this is true. OnAttackAnimComplete forces it back to false
	/// when no skill is queued.
	/// </summary>
	public bool AttackOfOpportunityInProgress;
	private CanvasGroup mCombatUiCanvasGroup;
	public Material OverlayMaterial;
	public GameObject PostCombatScreenPrefab;
	public bool IsForcedTutorialActive;
	[SerializeField] public SpriteRenderer ScreenCover;
	/// <summary>
	/// Extra count added to GetReinforcementsLeft; EndCombat zeroes it.
	/// </summary>
	public int ExtrReinforcements;
	/// <summary>
	/// When set, CalculateTurnOrder removes this character from ActedThisRound, moves its entry to
	/// index 0 and does not mark it as acted. The field is cleared at the end of every calculation,
	/// so it applies to one calculation only.
	/// </summary>
	public BaseClass ForceToFrontOfOrder;
	private Unit mDebugCharacterDragged;
	public GameObject TutorialGameObject;
	/// <summary>
	/// CoroutineGoToNextTurn waits while this is true, both before the win/loss check and again
	/// before ending combat. FinishedDeployment and EndCombat reset it.
	/// </summary>
	public static bool WaitingOnDeathAnim;
	/// <summary>
	/// Set from the first entry of each new order. Hazard entries have no character, so it becomes
	/// null during a hazard turn, and GetCurrentCharactersTurn then falls back to the first alive
	/// party member.
	/// </summary>
	private BaseClass CurrentCharactersTurn;
	
	public List<CombatGridObstacle> CombatObstacles = new List<CombatGridObstacle>();
	
	public List<SpawnInEnemies> SpawnInEnemiesList = new List<SpawnInEnemies>();
	
	/// <summary>
	/// "WasAmbushed" forces Ambushed even when the normal ambush gate is closed, and "WeAmbushed"
	/// forces AmbushedEnemy. DoAmbushCheck clears the value after every check.
	/// </summary>
	public string ForcingAmbush = "";

	/// <summary>
	/// Returns the sentinel {-1, -1} when no encounter is cached, so callers can tell "unknown"
	/// from a real grid position.
	/// </summary>
	public int[] GetEnemyCombatPos(ShortGuid guid)
	{
		if (mCurrentCombatEncounter != null)
		{
			return mCurrentCombatEncounter.GetCombatPos(guid);
		}
		else
		{
			Debug.LogWarning("Tried getting an enemy position but we don't have a current CombatEncounter cached to check it from");
			return new int[] { -1, -1 };
		}
	}
	
	public CombatEncounter CurrentCombatEncounter => mCurrentCombatEncounter;

	public bool StartCombatOnLeft { get; private set; } = false;

	public bool Ambushed { get; private set; } = false;
	
	public bool AmbushedEnemy { get; private set; } = false;
	
	/// <summary>
	/// Characters that have already had their turn this round. CalculateTurnOrder drops them from
	/// the next slots and starts a new round once every alive, non-channeling character is in the
	/// list.
	/// </summary>
	public List<BaseClass> ActedThisRound = new List<BaseClass>();
	/// <summary>
	/// One entry per channeling character. NumTurnsLeft counts turn-order entries rather than
	/// rounds, and the entry is placed that many slots ahead when the order is rebuilt.
	/// </summary>
	List<ChannelingDelayObject> ChannelingDelayObjects = new List<ChannelingDelayObject>();
	/// <summary>
	/// NumTurns == -1 means the hazard fires at the end of the current round, and new tiles of the
	/// same type are merged into it. A positive NumTurns counts down once per CalculateTurnOrder.
	/// Any open-ended hazard still pending also stops a new round from starting.
	/// </summary>
	List<TurnOrderHazard> HazardObjects = new List<TurnOrderHazard>();

	/// <summary>
	/// EndCombat sets this back to true.
	/// </summary>
	public bool DeploymentEnabled { get; set; } = false;
	public List<BaseClass> MovedThisRound = new List<BaseClass>();

	/// <summary>
	/// 1.5 while the space key is held during combat and 1 otherwise; CombatSpeed adds the options
	/// value to it.
	/// </summary>
	private float mCombatSpeed = 1f;

	List<VoidBreachTile> _VoidBreachTiles = new List<VoidBreachTile>();
	/// <summary>
	/// Limits the void breach warning popup to the first portal of a fight; EndCombat re-arms it.
	/// </summary>
	private bool CanShowVoidPortalWarning = true;
	
	public SkillbarUI SkillBarUiObject => mSkillBarObject;
	
	public CellGrid CellGrid => mCellGrid;
	
	public int NumRounds => mNumRounds;

	/// <summary>
	/// Returns the blocker's guid for RemoveEndOfRoundBlock. With the default -1 the blocker only
	/// goes away when removed by guid. Otherwise CoroutineGoToNextTurn removes it once that many
	/// seconds have passed since the coroutine started waiting, not since the blocker was added.
	/// </summary>
	public ShortGuid AddEndOfRoundBlock(string reason, float expireInSeconds = -1)
	{
		CodeBlocker c = new CodeBlocker();
		c.reason = reason;
		c.RemoveAutomaticallyInSeconds = expireInSeconds;
		mEndOfRoundBlocks.Add(c);
		
		Debug.Log("Adding Combat Log Blocker = " + reason + " | " + c.guid);
		return c.guid;
	}

	/// <summary>
	/// Removes the first blocker with a matching guid. An unknown or already removed guid only
	/// produces a warning, so removing twice does no harm.
	/// </summary>
	public void RemoveEndOfRoundBlock(ShortGuid guid)
	{
		CodeBlocker c =
			mEndOfRoundBlocks.Find(new Predicate<CodeBlocker>((CodeBlocker b) => { return b.guid == guid; }));
		if (c != null)
		{
			Debug.Log("Removing Combat Log Blocker = " + c.reason + " | " + c.guid);
			mEndOfRoundBlocks.Remove(c);
		}
		else
		{
			Debug.LogWarning("Tried to remove a blocker " + guid + " but couldnt find it");
		}
	}

	public void HidePlayerEnemyTeamStats()
	{
		mPlayerTeamStats.DestroyAllPlayerStatsObject();
		mEnemyTeamStats.DestroyAllPlayerStatsObject();
	}

	/// <summary>
	/// Caches UI and grid references by tag and by hierarchy path. If any of these objects is
	/// missing, the GetComponent call on the null result throws a NullReferenceException.
	/// </summary>
	public void Awake()
	{
		mCombatUiCanvasGroup = GameObject.FindGameObjectWithTag("CombatUI").GetComponent<CanvasGroup>();
		mTargetUI = GameObject.FindGameObjectWithTag("TargetStatsUI").GetComponent<TargetStatsUI>();
		mTargetUI.gameObject.SetActive(false);

		mSkillBarObject = GameObject.Find("Canvas/CombatUI/Skillbar").GetComponent<SkillbarUI>();
		
		mTurnSpotlight = GameObject.Find("Lighting/PlayerTurnLight").transform;
		mTurnSpotlight.gameObject.GetComponent<SpriteRenderer>().material.color = new Color(1f, 1f, 1f, 0f); // Start invisible
		mTurnSpotlight.gameObject.SetActive(false);

		mPlayerTeamStats = GameObject.Find("Canvas/CombatUIOther/PlayerTeamStats").GetComponent<PlayerTeamStatsUI>();
		mEnemyTeamStats = GameObject.Find("Canvas/CombatUIOther/EnemyTeamStats").GetComponent<EnemyTeamStatsUI>();
		mObjectiveTracker = GameObject.FindGameObjectWithTag("ObjectiveTracker");

		// The combat UI stays invisible until PostCombatFieldSetup fades it in.
		GameObject.FindGameObjectWithTag("CombatUI").GetComponent<CanvasGroup>().alpha = 0;

		// The grid is looked up while still active and then disabled until StartCombat turns it
		// on.
		mCellGrid = GameObject.Find("CellGrid").GetComponent<CellGrid>();
		mCellGrid.gameObject.SetActive(false);
		
		ShowCurrentPartyUi();
	}

	/// <summary>
	/// Only fills the party panel when it is empty, so calling this again mid-dungeon does not
	/// rebuild existing portraits.
	/// </summary>
	public void ShowCurrentPartyUi()
	{
		if (mPlayerTeamStats.NumPlayers == 0)
		{
			StartCoroutine(DelayedAwake());
		}
	}

	/// <summary>
	/// Polls once per frame until both the quest/dialogue loader and the dynamic data manager
	/// report finished, because the alive party is only reliable after that.
	/// </summary>
	IEnumerator DelayedAwake()
	{
		while (!QuestAndDialogueLoader.IS_FULLY_LOADED || !DynamicDataManager.Instance.FinishedLoading)
		{
			yield return null;
		}
		
		mPlayerTeamStats.SetPlayers(PartyManager.Instance.GetCurrentAliveParty(false, false), 0.25f);
	}

	/// <summary>
	/// With true, each alive member's portrait goes back under the team stats panel, stacked
	/// downward by PLAYER_STAT_BOX_SIZE. For example, the third portrait found goes to y = -2 *
	/// size. With false, the portraits move into the use-item thumbnails and keep their world
	/// position.
	/// </summary>
	public void SetCharacterPortraitParent(bool useTeamStatsGameObject)
	{
		if (useTeamStatsGameObject)
		{
			int i = 0;
			foreach (BaseClass bc in PartyManager.Instance.GetCurrentAliveParty(false, false))
			{
				PlayerStatsUI psui = mPlayerTeamStats.GetPlayerStatsUI(bc);
				if (psui != null)
				{
					psui.SetMode(true);
					psui.gameObject.transform.SetParent(mPlayerTeamStats.transform, false);
					psui.Rect.anchoredPosition = new Vector2(0, -mPlayerTeamStats.PLAYER_STAT_BOX_SIZE * i);
					
					// The index only advances for portraits that exist, so a missing portrait
					// leaves no gap in the stack.
					i++;
				}
			}
		}
		else
		{
			foreach (BaseClass bc in PartyManager.Instance.GetCurrentAliveParty(false, false))
			{
				PlayerStatsUI psui = mPlayerTeamStats.GetPlayerStatsUI(bc);
				if (psui != null)
				{
					psui.SetMode(false);
					// SetParent with worldPositionStays true keeps each portrait where it is on
					// screen while it changes parent.
					psui.gameObject.transform.SetParent(PlayerInventory.Instance.useItemUi.GetComponent<UseItemUi>().Thumbnails.transform, true);
				}
			}
		}
	}

	/// <summary>
	/// Queues an enemy to appear later. A points value of -1 means the character config's
	/// EncounterValue, rounded, is used instead. A delay of 1 places the warning tile at once.
	/// Larger delays wait in SpawnInEnemiesList, where ShowCurrentRound subtracts one per new round
	/// and places the warning when the count reaches 0 or less. With a delay of 3, for example, the
	/// warning appears on the third new round.
	/// </summary>
	public void AddEnemyToCurrentEncounterInNumRounds(EnemyIds id,
		Cell cellToSpawnIn,
		int numRoundsUntilSpawnedIn,
		List<CharacterTrait> traits = null,
		EnemyVariantType variantType = EnemyVariantType.Normal,
		string forcedSpawnSide = "",
		float points = -1,
		EventNpcData npcData = null)
	{
		SpawnInEnemies spawn = new SpawnInEnemies();
		spawn.CellToSpawnIn = cellToSpawnIn;
		spawn.id = id;
		spawn.NPC = npcData;
		if (traits != null)
		{
			spawn.ForcedTraits = traits;
		}

		spawn.RoundsUntilSpawn = numRoundsUntilSpawnedIn;
		spawn.VariantType = variantType;
		spawn.ForcedSpawnSide = forcedSpawnSide;
		
		// -1 is the sentinel for "no explicit value"; any other number, including 0, is used as
		// given.
		if (points == -1)
		{
			spawn.PointWorthFinal = Mathf.RoundToInt(DynamicDataManager.Instance.CharacterConfig[id.ToString()].EncounterValue);
		}
		else
		{
			spawn.PointWorthFinal = points;
		}

		if (numRoundsUntilSpawnedIn == 1)
		{
			AddReinforcementToTurnorderForThisRounrd(spawn);
		}
		else
		{
			SpawnInEnemiesList.Add(spawn);
		}
	}
	
	/// <summary>
	/// Counts pending reinforcements: queued spawns, plus warning tiles held in Reinforcements
	/// hazards already in the order, plus ExtrReinforcements. For example, 2 queued spawns, one
	/// hazard with 3 tiles and ExtrReinforcements of 1 give 6.
	/// </summary>
	public int GetReinforcementsLeft()
	{
		int numTilesWithReinforcement = 0;
		// Starts at 1, so a hazard currently at the front of the order (being resolved this turn)
		// is not counted.
		for (int i = 1; i < mTurnOrder.Count; i++)
		{
			if (mTurnOrder[i] is TurnOrderHazard)
			{
				var hazard = mTurnOrder[i] as TurnOrderHazard;
				if (hazard.HazardType == HazardsType.Reinforcements)
				{
					numTilesWithReinforcement += hazard.Tiles.Count;
				}
			}
		}
		return SpawnInEnemiesList.Count + numTilesWithReinforcement + ExtrReinforcements;
	}

	/// <summary>
	/// Turns a queued spawn into a warning tile on the grid. A null target cell is replaced with a
	/// random edge cell. The cell is made untargetable while the warning stands. The tile is added
	/// as an open-ended Reinforcements hazard, so it joins any reinforcement hazard already pending
	/// this round.
	/// </summary>
	public void AddReinforcementToTurnorderForThisRounrd(SpawnInEnemies spawn)
	{
		var spawnInWarningObject = Instantiate(Loader.Instance.LoadAsset("Prefabs/Dungeons/CommonProps/_Hazards/approachingEnemyWarning/approachingEnemyWarning.prefab", BundleEnum.Dungeons));
		
		spawn.SpawnInWarningObject = spawnInWarningObject;
		if (spawn.CellToSpawnIn == null)
		{
			spawn.CellToSpawnIn = GetRandomHexAlongEdgeOfGrid(spawn.ForcedSpawnSide);
		}
		spawnInWarningObject.transform.position = spawn.CellToSpawnIn.transform.position;
		spawnInWarningObject.GetComponent<ReinforcementTileHazard>().SpawnDetails = spawn;
		// The cell is marked untargetable while the warning tile occupies it.
		spawn.CellToSpawnIn.ForceUntargettable = true;
		spawnInWarningObject.GetComponent<ReinforcementTileHazard>().OurCell = spawn.CellToSpawnIn;
		AddHazardToTurnOrder(new List<HazardTileBase>{spawnInWarningObject.GetComponent<ReinforcementTileHazard>()}, HazardsType.Reinforcements);
			
		CameraAnimManager.Instance.AddCameraFocus(spawn.CellToSpawnIn.transform.position, 0.7f);
		TurnOrderUI.AddNewReinforcements();
		
		// Also called for spawns that were never in the list, as in the one-round path;
		// List.Remove then simply returns false.
		SpawnInEnemiesList.Remove(spawn);
	}

	/// <summary>
	/// Hazards without a turn count are grouped per type and fire at the end of the current round.
	/// Timed hazards always get their own entry. The new entry is placed just before the first
	/// round separator. If the order has no separator yet, the hazard is only kept in HazardObjects
	/// and is placed on the next CalculateTurnOrder.
	/// </summary>
	public void AddHazardToTurnOrder(List<HazardTileBase> tiles, HazardsType type, int numTurns = -1)
	{
		TurnOrderUI.ForceNextUpdateToRefresh = true;
		// Merging into an existing open-ended hazard of the same type means one turn-order entry
		// triggers all those tiles together; the method returns early so no second entry is
		// created.
		if (numTurns == -1)
		{
			for (int i = 0; i < HazardObjects.Count; i++)
			{
				if (HazardObjects[i].NumTurns == -1 && HazardObjects[i].HazardType == type)
				{
					HazardObjects[i].Tiles.AddRange(tiles);
					UpdateTurnOrderUI(false);
					return;
				}
			}
		} 
	
		var thObj = new TurnOrderHazard();
		thObj.Tiles = tiles;
		thObj.speedPool = -1;
		thObj.HazardType = type;
		thObj.NumTurns = numTurns == -1 ? -1 : numTurns + 1; // add 1 because we subtract one later
		HazardObjects.Add(thObj);
			
		// Insert it into the turnorder!
		int nextTurnIndex = -1;
		// Finds the end of the current round, which is the position of the first
		// NewRoundTurnorderObj.
		for (int i = 0; i < mTurnOrder.Count; i++)
		{
			if (mTurnOrder[i] is NewRoundTurnorderObj)
			{
				nextTurnIndex = i;
				break;
			}
		}
			
		if (nextTurnIndex != -1)
		{
			mTurnOrder.Insert(nextTurnIndex, thObj);
			UpdateTurnOrderUI(false);
		}
	}

	/// <summary>
	/// Removes only open-ended hazards; timed ones keep counting down. The i-- re-checks the
	/// element that shifts into the removed slot.
	/// </summary>
	public void ClearHazards()
	{
		for (int i = 0; i < HazardObjects.Count; i++)
		{
			if (HazardObjects[i].NumTurns == -1)
			{
				HazardObjects.RemoveAt(i--);
			}
		}
	}

	/// <summary>
	/// Picks a random cell on an edge of the combat tile. The side string is matched by substring,
	/// so "upleft" allows edges 0 and 1, and a string with none of the four words allows all four
	/// edges. The chosen direction pushes a point 3000 units out from the tile centre, and the
	/// grid's closest cell to that far point is returned, which lies on that edge.
	/// </summary>
	public Cell GetRandomHexAlongEdgeOfGrid(string forcedSide)
	{
		List<int> possibleSides = new List<int>();
		if (forcedSide.ToLowerInvariant().Contains("left"))
		{
			possibleSides.Add(0);
		}
		if (forcedSide.ToLowerInvariant().Contains("up"))
		{
			possibleSides.Add(1);
		}
		if (forcedSide.ToLowerInvariant().Contains("down"))
		{
			possibleSides.Add(2);
		}
		if (forcedSide.ToLowerInvariant().Contains("right"))
		{
			possibleSides.Add(3);
		}
		// Random.Range with int arguments excludes the maximum, so this yields 0 to 3 or a valid
		// index into possibleSides.
		int whichGridEdge = possibleSides.Count == 0? UnityEngine.Random.Range(0, 4) : possibleSides[UnityEngine.Random.Range(0, possibleSides.Count)];
		// The tile centre is its position plus half the width on x and minus half the height on y.
		var tilePos = new Vector3(TioDungeons.Instance.CurrentCombatTile.transform.position.x + (TioDungeons.Instance.CurrentCombatTile.TileWidth / 2),
			TioDungeons.Instance.CurrentCombatTile.transform.position.y - (TioDungeons.Instance.CurrentCombatTile.TileHeight / 2), 0);
		switch (whichGridEdge)
		{
			case 0: // left
				tilePos = tilePos + new Vector3(-3000, 0, 0);
				break;
			
			case 1:// up
				tilePos = tilePos + new Vector3(0, 3000, 0);
				break;
			
			case 2: // down
				tilePos = tilePos + new Vector3(0, -3000, 0);
				break;
			
			case 3: // right
				tilePos = tilePos + new Vector3(3000, 0, 0);
				break;
		}
		return CellGrid.GetClosestCellToPosition(tilePos, true);
	}

	/// <summary>
	/// Adds an enemy immediately, mid-fight. If the requested cell is taken, the method hops to
	/// random free adjacent cells; a null neighbour restarts from the original cell. It returns
	/// null after 22 hops without success. On success the enemy is added to both the encounter and
	/// the active enemy list and given a stage object, health overlay, stats entry and grid Unit,
	/// and its HP is then refilled to the maximum.
	/// </summary>
	public BaseClass AddEnemyToCurrentEncounter(EnemyIds enemyId, Cell cellToSpawnIn, bool canActThisRound, List<CharacterTrait> traits, EnemyVariantType variantType = EnemyVariantType.Normal)
	{
		Cell originalCell = cellToSpawnIn;
		int tryNum = 0;
		while (cellToSpawnIn.IsTaken)
		{
			cellToSpawnIn = Instance.CellGrid.GetRandomAdjacentCell(cellToSpawnIn, false, false);
			if (cellToSpawnIn == null)
			{
				cellToSpawnIn = originalCell;
			}

			if (tryNum++ > 20)
			{
				return null;
			}
		}
		
		BaseEnemy enemy = Utility.AddEnemyToObject(null, enemyId, true, variantType);
		enemy.SkipAwakeningSound = false;
		// The enemy is added to both lists, so it counts for victory checks (mEnemies) and for the
		// encounter's own records.
		mCurrentCombatEncounter.mEnemies.Add(enemy);
		mEnemies.Add(enemy);
		
		GameObject enemyObject = Instantiate(Loader.Instance.LoadAsset(enemy.ResourceObject, BundleEnum.Enemies), cellToSpawnIn.transform.position, Quaternion.identity);
		enemyObject.transform.parent = GameObject.FindGameObjectWithTag("Units").transform;
		enemy.SetStageObject(enemyObject.GetComponent<BaseUnitStageObject>());

		enemy.StartNewCombatEncounter();
		
		GameObject overlay = Instantiate(Loader.Instance.LoadAsset("Prefabs/UI/Combat/HealthOverlay.prefab"), Vector3.zero, Quaternion.identity);
		overlay.GetComponent<PlayerHealthbarOverlay>().SetCharacter(enemy);
		GameObject overlayHolder = GameObject.FindGameObjectWithTag("HealthBarOverlays");
		overlay.GetComponent<RectTransform>().SetParent(overlayHolder.transform, false);
		
		mEnemyTeamStats.AddPlayer(enemy);
		
		var spawnTran = GameObject.FindGameObjectWithTag("Units").transform;
		// The stage object just instantiated was parented last under Units, so the last child is
		// that object's Unit, which the generator reuses.
		Unit u = CellGrid.GetComponent<IUnitGenerator>().SpawnUnit(enemy, cellToSpawnIn, spawnTran.GetChild(spawnTran.childCount-1).GetComponent<Unit>());
		u.SetCharacterClassObject(enemy);
		CellGrid.Units.Add(u);
		if (!canActThisRound) // Edge cases where when we add a character it doesnt go twice
		{
			// Marking the new enemy as acted keeps CalculateTurnOrder from scheduling it again in
			// the round it appeared.
			ActedThisRound.Add(u.CharacterClass);
		}
		
		foreach (var trait in traits)
		{
			enemy.AddTrait(trait);
		}
		// HP is refilled after the traits are applied, so traits that change max HP start the
		// enemy at the new maximum.
		enemy.GetSubStat(CharacterEnums.CharacterSubStats.HP).BaseValue = enemy.GetSubStat(CharacterEnums.CharacterSubStats.HP).GetMaxHP();

		return enemy;
	}

	/// <summary>
	/// Returns a new list in EffectedTiles order with only the requested types; an empty types list
	/// gives an empty result.
	/// </summary>
	public List<EffectedTile> GetEffectedTilesByTypes(List<EffectedTileType> types)
	{
		List<EffectedTile> tiles = new List<EffectedTile>();
		for (int i = 0; i < EffectedTiles.Count; i++)
		{
			if (types.Contains(EffectedTiles[i].TileType))
			{
				tiles.Add(EffectedTiles[i]);
			}
		}
		return tiles;
	}
	
	/// <summary>
	/// Returns the nearest alive opponent that has a cell, or null when there is none. Party
	/// members search the enemies, and enemies search the alive party.
	/// </summary>
	public BaseClass GetClosestOpponent(BaseClass bc)
	{
		if (bc.IsGoodGuy)
		{
			var enemies = Instance.GetEnemies();

			BaseClass target = null;
			int minDist = 9999;
			foreach (BaseClass o in enemies)
			{
				if (o.IsAlive && o.StageObject.Cell != null)
				{
					int dist = o.StageObject.Cell.GetDistance(bc.StageObject.Cell);
					// Using <= means that on equal distance the later opponent in the list wins
					// the tie.
					if (dist <= minDist)
					{
						minDist = dist;
						target = o;
					}
				}
			}
			return target;
		}
		else
		{
			var enemies = PartyManager.Instance.GetCurrentAliveParty();
			
			BaseClass target = null;
			int minDist = 9999;
			foreach (BaseClass o in enemies)
			{
				if (o.IsAlive && o.StageObject.Cell != null)
				{
					int dist = o.StageObject.Cell.GetDistance(bc.StageObject.Cell);
					if (dist <= minDist)
					{
						minDist = dist;
						target = o;
					}
				}
			}
			return target;
		}
	}
	
	/// <summary>
	/// Refreshed in FinishedDeployment and in _GoToNextTurn from the current character's side.
	/// </summary>
	public bool IsCurrentTurnAlly { get; private set; } = false;

	/*
	 * Starts the chain of events for combat to play out.
	 * Will load up encounter data, positions on grid, and set up turn order.
	 * */
	int mNumRounds = 0;
	/// <summary>
	/// Coroutine started by StartCombat. It waits briefly, starts music, subscribes
	/// OnCharacterDeath, fades in the combat UI and spawns an enemy stage object and health overlay
	/// for each enemy. It then starts each party member's encounter, waits for the quest loader's
	/// animation flag and any ambush banner to clear, plays the intro, and calls
	/// mCellGrid.StartGame 1.5 seconds later. mCurrentCombatEncounter must already be set when it
	/// runs.
	/// </summary>
	public IEnumerator PostCombatFieldSetup()
	{
		Debug.Log("PostCombatFieldSetup");
		
		yield return new WaitForSeconds(0.01f);
		
		ShowCurrentPartyUi();
		
		FModEvents music = mCurrentCombatEncounter.GetMusic();
		// FModEvents.Count serves as the "no specific music" value, in which case the region's
		// battle music plays.
		if (music == FModEvents.Count)
		{
			FModSounds.Instance.PlayRegionalSpecificBattleMusic();
		}
		else
		{
			FModSounds.Instance.PlayMusic(music);
		}
		FModSounds.Instance.PlayOneShot(FModEvents.CombatStart);
		// EndCombat removes this subscription, so each combat adds it exactly once.
		EventManager.Instance.OnCharacterDiedEvent += OnCharacterDeath;
		EventManager.Instance.TriggerCombatStart();

		GameObject.FindGameObjectWithTag("Canvas").transform.Find("WorldInfo").GetComponent<CanvasGroup>().alpha = 0;
		
		mCombatUiCanvasGroup.blocksRaycasts = true;
		StartCoroutine(Utility.ShowHide(true, mCombatUiCanvasGroup, 1, 2));

		mQueuedAbility = null;
		mCombatState = CombatState.WAITING; // So nothing happens for a moment in grid
		
		TurnOrderUI.SetVisible(true);
		
		Vector3 lastCameraPos = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>().transform.localPosition;
		lastCameraPos.z = 0;

		// A copy of the encounter's list, so deaths removed from mEnemies during combat leave the
		// encounter's own list untouched.
		mEnemies = new List<BaseEnemy>(mCurrentCombatEncounter.mEnemies);
		for (int i = 0; i < mEnemies.Count; i++)
		{
			GameObject overlay = Instantiate(Loader.Instance.LoadAsset("Prefabs/UI/Combat/HealthOverlay.prefab"), Vector3.zero, Quaternion.identity);
			overlay.GetComponent<PlayerHealthbarOverlay>().SetCharacter(mEnemies[i]);
			GameObject overlayHolder = GameObject.FindGameObjectWithTag("HealthBarOverlays");
			overlay.GetComponent<RectTransform>().SetParent(overlayHolder.transform, false);
			
			int iterator = i;
			var soAsset = Loader.Instance.LoadAsset(mEnemies[i].ResourceObject, BundleEnum.Enemies); 
			// Enemies are created far off-screen and only appear on the map when the grid places
			// them.
			GameObject enemyObject = Instantiate(soAsset, new Vector3(-9999, -9999, 0), Quaternion.identity);
			enemyObject.transform.parent = GameObject.FindGameObjectWithTag("Units").transform;
			mEnemies[iterator].SetStageObject(enemyObject.GetComponent<BaseUnitStageObject>());

			mEnemies[iterator].StartNewCombatEncounter();
		}

		// Setup grid
		mCellGrid.PostInit();
		
		// The party panel is faded out and then back in after a delay, while the enemy panel is
		// filled with the new enemies.
		StartCoroutine(Utility.ShowHide(false, mPlayerTeamStats.GetComponent<CanvasGroup>(), 1.1f));
		StartCoroutine(Utility.ShowHide(true, mPlayerTeamStats.GetComponent<CanvasGroup>(), 1, 2));
		mEnemyTeamStats.SetPlayers(mEnemies.Cast<BaseClass>().ToList(), 2f);
		
		var party = PartyManager.Instance.GetCurrentAliveParty();
		for (int i = 0; i < party.Count; i++) // Need to start combat for party members from the instance to heal up armour
		{
			var overlay = Instantiate(Loader.Instance.LoadAsset("Prefabs/UI/Combat/HealthOverlay.prefab"), Vector3.zero, Quaternion.identity);
			overlay.GetComponent<PlayerHealthbarOverlay>().SetCharacter(party[i]);
			var overlayHolder = GameObject.FindGameObjectWithTag("HealthBarOverlays");
			overlay.GetComponent<RectTransform>().SetParent(overlayHolder.transform, false);
			
			party[i].StartNewCombatEncounter();
			party[i].SetAnimFloat("Speed", 0);
			party[i].StageObject.DisableCollision();
			party[i].StageObject.SetMouseOverCollisionEnabled(false);
		}
		
		Debug.Log("Check if its ok to proceed - TIO.Quests.QuestAndDialogueLoader.Instance.WaitOnAnimToFinish = " + TIO.Quests.QuestAndDialogueLoader.Instance.WaitOnAnimToFinish);

		// Holds the intro until any quest animation has finished and the ambush banner from
		// PlayAmbushWarning has been destroyed, because Unity's null check is true for a destroyed
		// object.
		while (TIO.Quests.QuestAndDialogueLoader.Instance.WaitOnAnimToFinish || AmbushedWarningGameObject != null)
		{
			yield return null;
		}

		Debug.Log("PlayStartOfCombatAnim");
		PlayStartOfCombatAnim();
		
		// CombatEntroAnimDone runs as the blur callback and starts any queued dynamic dialogue and
		// shows the objective tracker.
		CameraAnimManager.Instance.Effects.DoBlur(CombatEntroAnimDone, 1.2f, true);
		FModSounds.Instance.PlayOneShot(FModEvents.CombatIntro);

		yield return new WaitForSeconds(1.5f);
		
		// The grid takes over from here and starts the deployment phase of combat.
		mCellGrid.StartGame();
		TioDungeons.Instance.ShowHints(false);
	}
	
	private GameObject AmbushedWarningGameObject;
	/// <summary>
	/// Shows the ambush banner, and PostCombatFieldSetup waits until this object is destroyed. When
	/// we were ambushed, the "Ambush" label is blanked; otherwise the "BeenAmbushed" label is
	/// blanked.
	/// </summary>
	public void PlayAmbushWarning(bool weWereAmbushed)
	{
		AmbushedWarningGameObject = Instantiate(TioDungeons.Instance.AmbushAnimPrefab, GameObject.FindGameObjectWithTag("Canvas").transform);
		if (weWereAmbushed)
		{
			AmbushedWarningGameObject.transform.GetChild(0).Find("Ambush").GetComponent<TextMeshProUGUI>().SetText("");
		}
		else
		{
			AmbushedWarningGameObject.transform.GetChild(0).Find("BeenAmbushed").GetComponent<TextMeshProUGUI>().SetText("");
		}
	}

	public void PlayStartOfCombatAnim()
	{
		Instantiate(TioDungeons.Instance.StartOfCombatAnimPrefab,  GameObject.FindGameObjectWithTag("Canvas").transform);
	}

	/**
	 * Called from cellgrid when the cells are ready, sets the combat state to ready.
	 * */
	public void FinishedDeployment()
	{
		// Puts the grid back into the waiting-for-input state and clears static and instance flags
		// from the previous fight's animations, traps and summons, so nothing carried over blocks
		// the first turn.
		Instance.CellGrid.CellGridState = new CellGridStateWaitingForInput(Instance.CellGrid);
		WaitingOnDeathAnim = false;
		BaseEnemy.DRAMATIC_DEATH_PLAYING = false;
		BountyHunterEnemy.GrenadeInUse = false;
		Ritualist.HasSummonedThisBattle = false;
		Instance.AttackOfOpportunityInProgress = false;
		FallingRocksTrapTile.BigRocksFalling = false;
		SpectralBladeTileTrap.SpectralBladesAttacking = false;
	   
		foreach (BaseClass bc in PartyManager.Instance.GetCurrentAliveParty())
		{
			// Finished deploment and just startred combat so this is the first calling to start combat
			bc.StageObject.StartCombat();
			
			// An InspirationalLeader gives +5 spirit to each adjacent ally that is not the leader,
			// and both sides record an INSPIRED relationship event.
			if (bc.HasTrait(CharacterTrait.InspirationalLeader))
			{
				var neightbours = bc.StageObject.Cell.GetValidCellNeighboursWithUnits();
				foreach (var cell in neightbours)
				{
					if (cell.Unit.CharacterClass != bc && cell.Unit.CharacterClass.IsGoodGuy)
					{
						cell.Unit.CharacterClass.ModifySpirit(5, true, false);
						bc.AlterRelationship(cell.Unit.CharacterClass.UNIQUE_ID, RelationshipAlteringEvent.INSPIRED);
						cell.Unit.CharacterClass.AlterRelationship(bc.UNIQUE_ID, RelationshipAlteringEvent.INSPIRED);
					}
				}
			}
		}

		// Facing is set after deployment so every unit looks toward an opponent that is actually
		// on the grid.
		SetAllCharactersFacingToClosest();
		
		mCellGrid.FinishedDeployment();
		
		// GetCurrentCharactersTurn falls back to the first alive party member when no turn has
		// been chosen yet.
		IsCurrentTurnAlly = GetCurrentCharactersTurn().IsGoodGuy;
		SystemsManager.Instance.StateManager.ChangeGameState(GameState.Combat);

		CellGridFinishedSetup();
		AchievementManager.Instance.StartCombat();
	}

	/// <summary>
	/// Turns each party member toward its nearest enemy and each enemy toward its nearest party
	/// member, measured in hex distance. A unit faces right when its target's x is greater than its
	/// own. Units or targets without a cell keep their current facing.
	/// </summary>
	public void SetAllCharactersFacingToClosest()
	{
		foreach (BaseClass bc in PartyManager.Instance.GetCurrentAliveParty())
		{
			// Find who the closest enemy is
			BaseEnemy enemy = null;
			int distance = 999;
			for (int i = 0; i < mEnemies.Count; i++)
			{
				if (mEnemies[i] != null && mEnemies[i].StageObject != null && mEnemies[i].StageObject.Cell != null)
				{
					int d = mEnemies[i].StageObject.Cell.GetDistance(bc.StageObject.Cell);
					// Strict < means the first candidate found keeps a tie.
					if (enemy == null || d < distance)
					{
						distance = d;
						enemy = mEnemies[i];
					}
				}
			}

			if (enemy != null && bc != null && bc.StageObject != null && bc.StageObject.Cell != null)
			{
				bc.StageObject.SetFacing(enemy.StageObject.Cell.transform.position.x > bc.StageObject.Cell.transform.position.x);
			}
		}

		// This loop does not skip an enemy without a cell, unlike the party loop above;
		// GetDistance is called on bc's cell as it is.
		foreach (BaseClass bc in mEnemies)
		{
			// Find the closest friendly character
			BaseClass player = null;
			int distance = 999;
			foreach (BaseClass partyMember in PartyManager.Instance.GetCurrentAliveParty())
			{
				if (partyMember != null && partyMember.StageObject != null && partyMember.StageObject.Cell != null)
				{
					int d = partyMember.StageObject.Cell.GetDistance(bc.StageObject.Cell);
					if (player == null || d < distance)
					{
						distance = d;
						player = partyMember;
					}
				}
			}

			if (player != null && bc != null && bc.StageObject != null && bc.StageObject.Cell != null)
			{
				bc.StageObject.SetFacing(player.StageObject.Cell.transform.position.x > bc.StageObject.Cell.transform.position.x);
			}
		}
	}

	/// <summary>
	/// Takes a character out of the fight without treating it as a death. It is removed from the
	/// active list and the turn order, the exit-cell event fires, the cell is freed and the stage
	/// object is moved off-screen. It is not added to the defeated lists.
	/// </summary>
	public void RemoveFromCurrentCombatAlive(BaseClass character)
	{
		ActiveCharactersInCombat.Remove(character);
		mTurnOrder.RemoveAll(new System.Predicate<TurnOrderCalculationObject>((TurnOrderCalculationObject d) => { return d.character == character; }));
		UpdateTurnOrderUI(false);
		EventManager.Instance.TriggerOnExitCombatCellEvent(character.StageObject.Cell, character);
		
		if (character.StageObject.Cell.Unit != null)
		{
			character.StageObject.Cell.Unit = null;
		}
		
		// Parked off-screen at the same coordinates used for freshly spawned enemies.
		character.StageObject.transform.position = new Vector3(-9999,-9999, 0);
	}

	/// <summary>
	/// Decides Ambushed and AmbushedEnemy before the fight. Boss fights, difficulty easing and
	/// tiles showing a boss icon close the normal gate. A forced "WasAmbushed" still gets through,
	/// and so does the ENEMY_PREPARATIONS time mod on an unscouted tile with no scripted scene
	/// open.
	/// </summary>
	public void DoAmbushCheck(bool canGetAmbushed)
	{
		canGetAmbushed = !Instance.IsBossEncounter && canGetAmbushed && !SystemsManager.Instance.DifficultyOptions.IsEasingEnabled; // want to skip ambushes on the boss battles

		// Any exception while reading the boss icon is logged, and the check continues with the
		// gate as it was.
		try
		{
			if (TioDungeons.Instance.MapManager.CurrentTile.EventIcon.IsBossIconVisible())
			{
				canGetAmbushed = false;
			}
		}
		catch (Exception)
		{
			Debug.Log("Error looking for boss fight icon");
		}

		// Waiting gives the enemies time to prepare: on an unscouted tile outside a scripted scene
		// this forces the ambush.
		if (TioDungeons.Instance.MapManager.DungeonTime.HasTimeMod(TimePartyModEnum.ENEMY_PREPARATIONS) &&
		    !TioDungeons.Instance.CurrentCombatTile.mTileObject.wasScouted && TIO.Quests.QuestAndDialogueLoader.Instance.GetCurrentScriptedSceneUiPanel() == null)
		{
			ForcingAmbush = "WasAmbushed";
		}
		
		// percPerception is a random 0–99 plus party perception. The threshold starts at 20 minus
		// the guild's detection bonus.
		if (ForcingAmbush == "WasAmbushed" || (canGetAmbushed && ConsoleInitializer.AmbushedInCombatEnabled))
		{
			// Ambush mechanic
			float percPerception = UnityEngine.Random.Range(0, 100) + PartyManager.Instance.GetPartyPerception(); // recieve a random number between 0-100 + any bonus you get from perception enhancing items
			float nightFallenPerception = 20 - GuildManager.Instance.Upgrades.GetDetectAmbushBonus(); // Night falling shrine luck modifier

			// Each HardOfHearing member lowers the roll by 5 and each Vigilant member raises it by
			// 5.
			foreach (BaseClass member in PartyManager.Instance.GetCurrentAliveParty())
			{
				if (member.HasTrait(CharacterTrait.HardOfHearing))
				{
					percPerception -= 5;
				}
				if (member.HasTrait(CharacterTrait.Vigilant))
				{
					percPerception += 5;
				}
			}

			nightFallenPerception += TioDungeons.Instance.MapManager.DungeonTime.NumHasTimeMod(TimePartyModEnum.ENEMY_PREPARATIONS) * 10; // Has time passed?
			
			
			Debug.Log("PERCEPTION ROLL = " + percPerception);
			
			// Example: roll 12 + perception 3 = 15, minus 5 for one HardOfHearing member = 10. One
			// ENEMY_PREPARATIONS mod and no guild bonus give a threshold of 20 + 10 = 30. On an
			// unscouted tile 10 < 30, so the party is ambushed. The forced flag makes it true
			// regardless.
			Ambushed = percPerception < nightFallenPerception && !TioDungeons.Instance.MapManager.CurrentTile.BeenScouted || ForcingAmbush == "WasAmbushed";
			
			// Each Tactician multiplies the roll by 1.1 when the tile was scouted, so two
			// Tacticians give ×1.21.
			foreach (BaseClass member in PartyManager.Instance.GetCurrentAliveParty())
			{
				if (member.HasTrait(CharacterTrait.Tactician) && TioDungeons.Instance.CurrentCombatTile.mTileObject.wasScouted)
				{
					percPerception *= 1.10f;
				}
			}

			percPerception += GuildManager.Instance.Upgrades.GetAmbushChanceIncrease();
			// Turning the tables needs a final roll above 90 on a scouted tile and no ambush
			// against us.
			AmbushedEnemy = !Ambushed && (percPerception > 90 && TioDungeons.Instance.MapManager.CurrentTile.BeenScouted);
			
			// The shrine reward or a forced "WeAmbushed" overrides both rolls, and the shrine
			// reward is used up here.
			if (PartyManager.Instance.HasShrineReward(ShrineReward.forceAmbush) || ForcingAmbush == "WeAmbushed")
			{
				Ambushed = false;
				AmbushedEnemy = true;
				PartyManager.Instance.SetShrineRewardInactive(ShrineReward.forceAmbush);
			}
			
			// Being ambushed shows the banner and applies the BEEN_AMBUSHED spirit change.
			// Ambushing the enemy applies AMBUSHING_AN_ENEMY instead.
			if (Ambushed)
			{
				PlayAmbushWarning(true);
			
				foreach (BaseClass bc in PartyManager.Instance.GetCurrentAliveParty())
				{
					GenerateSpirit(bc, SpiritChangeAction.BEEN_AMBUSHED);
				}
			}
			else if (AmbushedEnemy)
			{
				foreach (BaseClass bc in PartyManager.Instance.GetCurrentAliveParty())
				{
					GenerateSpirit(bc, SpiritChangeAction.AMBUSHING_AN_ENEMY);
				}
			}
		}
		else
		{
			Ambushed = false;
			AmbushedEnemy = false;
		}
		
		// The forced value applies to one check only.
		ForcingAmbush = "";

	}

	/// <summary>
	/// Starts a fight. It bumps the guild and dungeon counters and resets the per-round lists and
	/// the round count. It activates the grid and optionally moves it onto the current tile. It
	/// stores the encounter before starting PostCombatFieldSetup, because that coroutine reads
	/// mCurrentCombatEncounter after its first wait.
	/// </summary>
	public void StartCombat(CombatEncounter encounter, bool updateGridPosition = true, bool animateWalkingToCells = true)
	{
		GuildManager.Instance.TotalBattles++;
		TioDungeons.Instance.CombatEncountersWon++;
		TioDungeons.Instance.MapManager.DungeonTime.OnCombatStart();
		
		BalladeerBattleChords.SetActive(false);

		mDefeatedEnemiesInCurrentEncounter = new List<BaseEnemy>();
		// A copy of the alive party, so later removals leave the party manager's list untouched.
		ActiveCharactersInCombat = new List<BaseClass>(PartyManager.Instance.GetCurrentAliveParty(false, false).ToList());
		IsForcedTutorialActive = false;
		mCellGrid.gameObject.SetActive(true);
		IsCombatActive = true;
		mCellGrid.AnimateWalkingToCells = animateWalkingToCells;
		
		SkillBarUiObject.UpdateInfoBar(InfoBarDetailEnum.None);
		// Fresh lists rather than Clear, so any list reference handed out during the last fight is
		// not affected.
		MovedThisRound = new List<BaseClass>();
		ActedThisRound = new List<BaseClass>();
		mNumRounds = 0;
		
		if (updateGridPosition)
		{
			PositionCellGrid();
		}
		// Set after PositionCellGrid, so the side is chosen before the encounter is known.
		mCurrentCombatEncounter = encounter;
		mTargetUI.gameObject.SetActive(true);
		mTargetUI.Hide();

		StartCoroutine(PostCombatFieldSetup());

		// The input registrations from the previous fight are dropped. EndCombat does the same.
		Inputs = new List<TioInputRegister>();
	}

	/// <summary>
	/// Parents the grid to the current tile's stage object at a fixed local offset. The first call
	/// of a fight also decides StartCombatOnLeft: only a ForcedCombatSide of "left" puts the party
	/// on the left; "right", empty or any other value gives false.
	/// </summary>
	public void PositionCellGrid()
	{
		Debug.Log("positionCellGrid called");
		mCellGrid.transform.SetParent(TioDungeons.Instance.MapManager.CurrentTile.TileObject.stageObject.transform);
		Debug.Log("CellGrid parent set");
		mCellGrid.transform.localPosition = new Vector3(-1071, -1717, 0);
		if (!IsSideSelectedYet)
		{
			bool addToLeftSide = false;
			if (Instance.ForcedCombatSide.ToLowerInvariant() == "left")
			{
				addToLeftSide = true;
			}
			else if (Instance.ForcedCombatSide.ToLowerInvariant() == "right")
			{
				addToLeftSide = false;
			}

			// Outside dungeons the forced side is kept for later fights; inside a dungeon it is
			// cleared once used.
			if (!TioDungeons.Instance.NotInADungeon)
			{
				ForcedCombatSide = "";
			}
			
			StartCombatOnLeft = addToLeftSide;
			

			IsSideSelectedYet = true;
		}
	}

	/// <summary>
	/// Returns null when the combat UI has not fully faded in, the order is empty or the current
	/// character has no stage object; otherwise it returns the current character's transform for
	/// the camera.
	/// </summary>
	public Transform GetCombatFocusTransform()
	{
		if (mCombatUiCanvasGroup.alpha < 1 || mTurnOrder.Count == 0 || CurrentCharactersTurn == null || CurrentCharactersTurn.StageObject == null)
		{
			return null;
		}
		
		return GetCurrentCharactersTurn().StageObject.GetStageObjectCharacterTransform();
	}
	
	/// <summary>
	/// Passed as the blur callback in PostCombatFieldSetup, so it runs when the intro blur
	/// completes.
	/// </summary>
	void CombatEntroAnimDone()
	{
		DynamicDialogueManager.Instance.PlayDialogue();
		mObjectiveTracker.SetActive(true);
	}

	/**
	 * Called by the cellgrid after the animations are done on the cells, sets the combat state to delayed.
	 * */
	public void CellGridFinishedSetup()
	{
		// Turns on the turn spotlight and goes through DelayOfCombat, which switches to
		// CHOOSE_ACTION, enables the skill bar and applies start-of-combat enemy debuffs.
		Debug.Log("CellGridFinishedSetup()");
		mCombatState = CombatState.WAITING;
		mTurnSpotlight.gameObject.SetActive(true);
		DelayOfCombat();
	}

	/**
	 * Called by an animation when the attack should be dealt out.
	 * */
	public void OnAttackLanded()
	{
		// Animation events can fire when no skill is queued; in that case the event is only logged
		// and ignored.
		if (mQueuedAbility == null)
		{
			Debug.LogWarning("OnAttackLanded called with no mQueuedAbility");
			return;
		}
		mQueuedAbility.PrepareDamage();
	}

	/**
	 * Called by the animations when an ability animation should play its voice lines.
	 * */
	public void OnCharacterVoicePlay()
	{
		if (mQueuedAbility == null)
		{
			Debug.LogWarning("OnCharacterVoicePlay called with no mQueuedAbility");
			return;
		}
		mQueuedAbility.PlayCharacterVoice();
	}

	public void OnMiscCallbackForAbility()
	{
		if (mQueuedAbility == null)
		{
			Debug.LogWarning("OnMiscCallbackForAbility called with no mQueuedAbility");
			return;
		}
		mQueuedAbility.MiscCallback();
	}

	/**
	 * Called by the animations after they are complete.
	 * */
	public void OnAttackAnimComplete()
	{
		// With nothing queued, this still clears a stuck attack-of-opportunity flag, because
		// CoroutineGoToNextTurn waits on that flag. It also tells the current character its
		// ability finished (with null), so the turn flow is not left waiting on an animation with
		// no skill.
		if (mQueuedAbility == null)
		{
			Debug.LogWarning("OnAttackAnimComplete called with no mQueuedAbility");
			if (Instance.AttackOfOpportunityInProgress)
			{
				Debug.LogError("no queued ability and an AOO is happening. might have a soft lock. Setting it to false to hopefully stop it");
				Instance.AttackOfOpportunityInProgress = false;
			}

			Instance.CurrentCharactersTurn?.AbilityFinished(null);
			
			return;
		}
		mQueuedAbility.OnAttackAnimComplete();
	}

	public void OnPlayAudio()
	{
		if (mQueuedAbility == null)
		{
			Debug.LogWarning("OnPlayAudio called with no mQueuedAbility");
			return;
		}
		mQueuedAbility.OnPlayAudio();
	}

	public void OnPlayGetHitAudio()
	{
		if (mQueuedAbility == null)
		{
			Debug.LogWarning("OnPlayAudio called with no mQueuedAbility");
			return;
		}
		mQueuedAbility.PlayHitLandedSound();
	}

	/**
	 * Call this after calling useSkill.
	 * */
	public void SetQueuedAbility(BaseSkill skill)
	{
		mQueuedAbility = skill;
	}

	// Only used for debug purposes
	public void DebugForceTurnOrder(string[] newTurnOrder)
	{
		// Discards the whole order, including hazard, channel and delayed entries, before
		// CalculateTurnOrder builds it again without a new round.
		mTurnOrder = new List<TurnOrderCalculationObject>();
		
		var pTeam = PartyManager.Instance.GetCurrentParty();
		for (int i = 0; i < newTurnOrder.Length; i++)
		{
			int index = int.Parse(newTurnOrder[i]);
			if (index >= pTeam.Count)
			{
				index -= pTeam.Count;				
			}
		}

		CalculateTurnOrder();
	}

	/**
	 * This function adds a character to the chanellingDelayObjects so the character will delay their action for numRounds rounds
	 * */
	public void StartChanneling(BaseClass user, int numTurns)
	{
		// While the channel object exists, IsChanneling excludes the character from normal
		// scheduling. The character returns only as this entry. Example: numTurns 2 is stored as 3
		// and drops to 2 on the next recalculation. The entry is then placed at index 2 plus the
		// number of round separators among the first two entries.
		TurnOrderUI.ForceNextUpdateToRefresh = true;
		ChannelingDelayObject t = new ChannelingDelayObject();
		t.character = user;
		t.speedPool = -1;
		t.NumTurnsLeft = numTurns + 1; // +1 here since turnordercalculation refreshes after the caller, if we dont the channel would tick down fully before the ui gets updated
		ChannelingDelayObjects.Add(t);
	}

	/// <summary>
	/// Dropping the channel entry makes IsChanneling false, so the character is scheduled normally
	/// from the next recalculation.
	/// </summary>
	public void CharacterIsInterrupted(BaseClass bc)
	{
		TurnOrderUI.ForceNextUpdateToRefresh = true;
		ChannelingDelayObjects.RemoveAll(new System.Predicate<ChannelingDelayObject>((ChannelingDelayObject d)=> {return d.character == bc;}));
	}

	public bool IsChanneling(BaseClass bc)
	{
		ChannelingDelayObject delayThis = ChannelingDelayObjects.Find(new System.Predicate<ChannelingDelayObject>((ChannelingDelayObject b) => { return b.character == bc; }));
		return delayThis != null;
	}

	/// <summary>
	/// The same character can be added more than once; RemoveMovedCharacter removes every copy.
	/// </summary>
	public void MovedCharacter(BaseClass bc)
	{
		MovedThisRound.Add(bc);
	}

	public void RemoveMovedCharacter(BaseClass bc)
	{
		MovedThisRound.RemoveAll(new System.Predicate<BaseClass>((BaseClass b) => { return b == bc; }));
	}

	/// <summary>
	/// Shows the round banner and advances queued reinforcements. mNumRounds has already been
	/// increased by CalculateTurnOrder, and the label shows mNumRounds + 1: the first new round
	/// raises the count to 1 and the label reads 2, the opening round being round 1.
	/// </summary>
	public void ShowCurrentRound() 
	{
		IsNewRound = true;
		FModSounds.Instance.PlayOneShot(FModEvents.NewRound);
		GameObject roundText = Instantiate(Loader.Instance.LoadAsset("Prefabs/Combat/GeneralEffects/NewRoundText/RoundText.prefab"), Vector3.zero, Quaternion.identity);
		roundText.GetComponentInChildren<TextMeshProUGUI>().SetText((LocalizationManager.GetTranslation("tio_CombatRoundNumLabel", (mNumRounds + 1).ToString())).ToUpperInvariant());
		roundText.GetComponent<RectTransform>().SetParent(GameObject.FindGameObjectWithTag("Canvas").transform, false);
		roundText.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -360);
		
		// manage reinforcements
		for (int i = 0; i < SpawnInEnemiesList.Count; i++)
		{
			// Each new round brings every queued spawn one round closer.
			var e = SpawnInEnemiesList[i];
			var newTimeOnTurn = e.RoundsUntilSpawn - 1;
			e.RoundsUntilSpawn = newTimeOnTurn;
			if (newTimeOnTurn <= 0)
			{
				// AddReinforcementToTurnorderForThisRounrd removes this entry from
				// SpawnInEnemiesList, so i-- re-checks the element that moves into this index.
				AddReinforcementToTurnorderForThisRounrd(SpawnInEnemiesList[i--]);
			}
		}
	}

	// This is called when starting combat, and when we switch turns
	public void SetupCurrentCharacter()
	{
		mSkillBarObject.SetCurrentlySelectedCharacter(GetCurrentCharactersTurn());
		mPlayerTeamStats.SetCurrentPlayer(GetCurrentCharactersTurn());
		mEnemyTeamStats.SetCurrentPlayer(GetCurrentCharactersTurn());
	}

	public void ShowDeathBloodSpray(Unit unit)
	{
		var bloodSpray = Instantiate(DeathBloodSpray, Vector3.zero,  Quaternion.identity);
		// A negative x scale mirrors the spray for characters facing left.
		bloodSpray.transform.localScale = new Vector3(unit.CharacterClass.StageObject.IsFacingRight ? 1 : -1, 1, 1);
		bloodSpray.transform.SetParent(unit.transform, false);
		bloodSpray.transform.position = unit.CharacterClass.StageObject.GetCenterOfCharacterWorldPos();
		// The child is offset down by the centre's local height plus 26 units, relative to the
		// spray placed at the character's centre.
		bloodSpray.transform.GetChild(0).localPosition = new Vector3(0, -unit.CharacterClass.StageObject.GetCenterOfCharacter().localPosition.y - 26, 0);
	}

	public bool IsNewRound; //used to know when to change the highlight animation for turn order for your new character that is in your first spot
	/**
	 * This function calculates the current turn order, and puts the current character into that position
	 * */
	public TurnOrderUI TurnOrderUI;
	/// <summary>
	/// Picks the next actor and rebuilds mTurnOrder with a preview that runs several rounds ahead.
	/// Returns true when the chosen character should act now. Returns false when the turn was
	/// skipped: a hazard resolved, the character cannot act, StartCombatTurn asked to skip, or a
	/// new round found no one to act. In those cases GoToNextTurn has already been called where
	/// needed.
	/// </summary>
	public bool CalculateTurnOrder(bool newRound)
	{
		// Re-arms GoToNextTurn, which disarms itself after one accepted call per turn.
		CanWeAdvanceToNextTurn = true;

		if(newRound)
		{			
			TioDungeons.Instance.OnNewRoundInCombat();
			EventManager.Instance.TriggerStartOfNewRound();
		}

		// A character pulled to the front must not be filtered out as already acted.
		if (ForceToFrontOfOrder != null)
		{
			ActedThisRound.Remove(ForceToFrontOfOrder);
		}
		
		Debug.Log("CalculateTurnOrder : newRound = " + newRound.ToString());
		// Flanking is re-evaluated before each turn, so the debuff matches current positions.
		CheckIfCharactersAreFlanked();

		mCombatState = CombatState.CHOOSE_ACTION;

		var partyList = PartyManager.Instance.GetCurrentAliveParty();
		// Every recalculation starts with an empty camera focus queued.
		CameraAnimManager.Instance.AddQueueEmptyFocus(null);

		// A new round clears the moved and acted lists, increments mNumRounds, shows the banner
		// and starts round effects for enemies and then the party.
		if (newRound)
		{
			MovedThisRound = new List<BaseClass>();
			ActedThisRound = new List<BaseClass>();
			mNumRounds++;
			ShowCurrentRound();
			
			for (var index = 0; index < mEnemies.Count; index++) // Round damage that can modify trait low hp trackers so we do this first!
			{
				var enemy = mEnemies[index];
				if (enemy.IsAlive)
				{
					enemy.StartNewCombatRound();
				}
			}
			for (var index = 0; index < partyList.Count; index++)
			{
				if (partyList[index].IsAlive)
				{
					partyList[index].StartNewCombatRound();
				}
			}
		}

		// Delayed-turn entries from AddToFrontOfTurnOrder survive recalculation; they are added
		// back after the normal actors.
		var delayedObjs = mTurnOrder.FindAll(new System.Predicate<TurnOrderCalculationObject>((TurnOrderCalculationObject d) => { return d is TurnOrderDelayTurnCalculationObject; })).ToList();

		// Only alive, non-channeling characters are scheduled by speed; channelers come back only
		// through their ChannelingDelayObject.
		List<BaseClass> characters = new List<BaseClass>();
		for (int i = 0; i < mEnemies.Count; i++)
		{
			if (mEnemies[i].IsAlive && !IsChanneling(mEnemies[i]))
			{
				characters.Add(mEnemies[i]);
			}
		}

		for (int i = 0; i < partyList.Count; i++)
		{
			if (partyList[i].IsAlive && !IsChanneling(partyList[i]))
			{
				characters.Add(partyList[i]);
			}
		}

		// Delayed entries whose character has died are dropped, and so are dead or null characters
		// in ActedThisRound.
		delayedObjs.RemoveAll(new System.Predicate<TurnOrderCalculationObject>((TurnOrderCalculationObject c) => { return c == null || !c.character.IsAlive; }));
		ActedThisRound.RemoveAll(new System.Predicate<BaseClass>((BaseClass c) => { return c == null || !c.IsAlive; }));

		// if all characters have acted this round - start a new round
		bool startNextRound = ActedThisRound.Count > 0 && delayedObjs.Count == 0 && HazardObjects.Find(new System.Predicate<TurnOrderHazard>((TurnOrderHazard d) => { return d.NumTurns == -1; } )) == null;
		// A new round needs at least one character that has acted, no delayed entries and no
		// open-ended hazard waiting; then every eligible character must be in ActedThisRound.
		// Example: three alive units have all acted and no hazard is pending, so a new round
		// starts.
		if (startNextRound)
		{
			for (int i = 0; i < characters.Count; ++i)
			{
				if (!ActedThisRound.Contains(characters[i])) // if everyone hasnt acted, we dont start a new round yet
				{
					startNextRound = false;
					break;
				}
			}
		}

		if (startNextRound)
		{
			// Recursion with newRound true happens at most once, because the new-round pass has
			// just emptied ActedThisRound.
			if (!newRound)
			{				
				for (int i = 0; i < MidCombatEvents.Count; i++)
				{
					var ev = MidCombatEvents[i];
					// Fires the first event whose condition holds, then stops. Example: event
					// round 3 with mNumRounds 1 gives 2 >= 2, so it fires as the first new round
					// begins.
					if (mNumRounds + 1 >= ev.round-1)
					{
						ScriptedDialogueSceneManager.Instance.ShowScriptedEvent(ev.eventName);
						MidCombatEvents.RemoveAt(i--);
						break;
					}
				}
				
				return CalculateTurnOrder(true); 
			}
			
			// The new-round pass found nobody to act, so it returns false here rather than
			// recursing again.
			Debug.Log("Somehow we started a new round but didn't find anyone with a turn. Only way this should happen is if everyone is unconscious or has some debuff greatly reducing their speed. Or we might be stuck in a loop.");
			return false;
		}

		List<TurnOrderCalculationObject> objs = new List<TurnOrderCalculationObject>();

		for (int i = 0; i < characters.Count; i++)
		{
			TurnOrderCalculationObject obj = new TurnOrderCalculationObject();

			// Every scheduled character starts from its current SPD value.
			float speed = characters[i].GetCurrentSubStat(CharacterEnums.CharacterSubStats.SPD);

			obj.character = characters[i];
			obj.speedPool = speed;
			// The Hesitant and ReadyForAction overrides replace the speedPool copied from the stat
			// above, so they decide the sort in the first round.
			if (mNumRounds == 0) 
			{
				if (characters[i].HasTrait(CharacterTrait.Hesitant))
				{
					obj.speedPool = 0.0f; // Put last in the first round!
				}
				else if (characters[i].HasTrait(CharacterTrait.ReadyForAction))
				{
					obj.speedPool = 9999f; // Put first in the first round!
				}
			}

			// The small extra value only breaks ties. Example: both sides have SPD 10; an ally
			// with EVA 15 gets 10.15 and an enemy with MOV 4 gets 10.04, so the ally goes first.
			// Exact ties keep list order, enemies first, because LINQ OrderByDescending is a
			// stable sort.
			if (obj.character.IsGoodGuy)
			{
				obj.speedPool += obj.character.GetCurrentSubStat(CharacterEnums.CharacterSubStats.EVA) * 0.01f; // Add evasion to break ties
			}
			else
			{
				obj.speedPool += obj.character.GetCurrentSubStat(CharacterEnums.CharacterSubStats.MOV) * 0.01f; // Add movement to break ties
			}
			objs.Add(obj);
		}

		objs = objs.OrderByDescending(d => d.speedPool).ToList();
		
		// This pure speed order fills the future rounds in the preview, where nobody has acted
		// yet.
		var orderWithoutModifications = new List<TurnOrderCalculationObject>(objs);

		// Delayed characters are taken out of their speed slot and appended at the end of the
		// current round instead.
		for (int i = 0; i < delayedObjs.Count; i++)
		{
			objs.RemoveAll(new System.Predicate<TurnOrderCalculationObject>((TurnOrderCalculationObject d) => { return d.character == delayedObjs[i].character; }));
		}
			
		// The forced character jumps ahead of everyone still to act.
		if (ForceToFrontOfOrder != null)
		{
			for (int i = 0; i < objs.Count; i++)
			{
				if (objs[i].character == ForceToFrontOfOrder)
				{
					var pulledCharacter = objs[i];
					objs.RemoveAt(i);
					objs.Insert(0, pulledCharacter);
					break;
				}
			}
		}
		
		for (int i = 0; i < ActedThisRound.Count; i++) // Comment this block to allow them to keep going
		{
			objs.RemoveAll(new Predicate<TurnOrderCalculationObject>((TurnOrderCalculationObject r) => { return r.character == ActedThisRound[i]; }));
		}

		// Delayed entries are appended after the remaining actors of this round.
		objs.AddRange(delayedObjs);
		// Example: NumVisible 8, 2 entries left and 4 characters. With i = 0, 2 < 8, so a
		// separator plus 4 makes 7. With i = 1, 7 < 9, so it becomes 12. With i = 2, 12 < 10 is
		// false, so the loop stops. The list is later trimmed to NumVisible + i = 10 entries, so
		// each separator uses up one extra slot.
		if (orderWithoutModifications.Count > 0)
		{
			int i = 0;
			for (; objs.Count < TurnOrderUI.NumVisible + i; i++) // Make a list of x new rounds before the characters move, so once a characetr hits then others will see the current action sequence
			{
				NewRoundTurnorderObj obj = new NewRoundTurnorderObj();
				objs.Add(obj);
				objs.AddRange(orderWithoutModifications);
			}
			
			// Channels count down once per recalculation, which is once per turn.
			foreach (var channelObj in ChannelingDelayObjects)
			{
				channelObj.NumTurnsLeft -= 1;
			}
			
			// Only timed hazards count down; open-ended (-1) hazards stay pinned to the end of the
			// round.
			foreach (var hazardObj in HazardObjects)
			{
				if (hazardObj.NumTurns > 0)
				{
					hazardObj.NumTurns -= 1;
				}
			}

			// Insert turn start normally for channel (this can be delayed by interrupts!)
			foreach (var channelObj in ChannelingDelayObjects)
			{
				// The channel is placed NumTurnsLeft entries ahead, pushed one slot further for
				// each round separator among those entries. Example: NumTurnsLeft 3 and one
				// separator in the first three entries give insertion index 4.
				if (channelObj.NumTurnsLeft <= objs.Count)
				{
					int howManyNewRounds = 0;
					int iterationCount = 0;
					foreach (var turnOrderCalculationObject in objs)
					{
						if (iterationCount >= channelObj.NumTurnsLeft)
						{
							break;
						}
						if (turnOrderCalculationObject is NewRoundTurnorderObj)
						{
							howManyNewRounds++;
						}
						iterationCount++;
					}
					// Mathf.Max keeps the index from going negative.
					objs.Insert(Mathf.Max(0, channelObj.NumTurnsLeft + howManyNewRounds), channelObj);
				}
			}
			
			// Insert turn start for expiring hazards immediately
			foreach (var hazObj in HazardObjects)
			{
				// For an open-ended hazard the -1 test is always true, so it is placed right
				// before the first round separator.
				if (hazObj.NumTurns <= objs.Count)
				{
					int howManyNewRounds = 0;
					int iterationCount = 0;
					
					foreach (var turnOrderCalculationObject in objs)
					{
						// A timed hazard is placed at index NumTurns, or at the end if the list is
						// shorter.
						if (hazObj.NumTurns != -1 && iterationCount >= hazObj.NumTurns)
						{
							break;
						}
						if (turnOrderCalculationObject is NewRoundTurnorderObj)
						{
							if (hazObj.NumTurns == -1)
							{
								break;
							}
							howManyNewRounds++;
						}
						iterationCount++;
					}
					// For an open-ended hazard, iterationCount stops at the first separator, which
					// puts the hazard just ahead of it.
					objs.Insert(iterationCount, hazObj);
					TurnOrderUI.ForceNextUpdateToRefresh = true;
				}
			}
			
			// Trims the preview back to NumVisible plus one slot per separator added above.
			objs.RemoveRange(TurnOrderUI.NumVisible + i, objs.Count - (TurnOrderUI.NumVisible + i));
		}

		// skipTurnStartPhase stays false unless a channel ends at index 0.
		bool skipTurnStartPhase = false;
		if (objs.Count > 0)
		{
			// A channel finishing at the front does not count as a fresh turn, so that character
			// is not added to ActedThisRound below.
			if (objs[0] is ChannelingDelayObject)
			{
				skipTurnStartPhase = true;
			}
			else if (objs[0] is TurnOrderHazard)
			{
				// A hazard reaching the front fires all its still-valid tiles this turn.
				var tiles = (objs[0] as TurnOrderHazard).Tiles;

				bool triggeredAnArrowTrap = false;

				// Tiles with a destroyed object or no cell are skipped.
				for (int i = 0; i < tiles.Count; i++)
				{
					if (tiles[i] != null && tiles[i].gameObject != null && tiles[i].OurCell != null)
					{
						if (tiles[i] is FallingArrowTrapTile)
						{
							triggeredAnArrowTrap = true;
						}
						tiles[i].TriggerHazard();
					}
				}

				if (triggeredAnArrowTrap) //annoying bug with last archer not going away on a trap trigger, so this fixes it
				{
					GameObject[] archerObjects = GameObject.FindGameObjectsWithTag("WallArcher"); //if we have a perfect ref then could avoid this findall ew
					foreach (var archerObj in archerObjects)
					{
						var archAnim = archerObj.transform.GetComponentInChildren<Animator>();
						if (archAnim != null)
						{
							archAnim.SetTrigger("Exit");
						}
					}
				}

				// Remove all objects before or equal this turn
				int orderIndex = mTurnOrder.IndexOf(objs[0]);
				// Entries before the hazard in the old order are dropped, then the hazard itself
				// leaves HazardObjects so it fires only once.
				if (orderIndex > -1)
				{
					mTurnOrder.RemoveRange(0, orderIndex);	
				}
				HazardObjects.Remove(objs[0] as TurnOrderHazard);
				TurnOrderUI.ForceNextUpdateToRefresh = true;
			}

			// Hazard entries have no character, so this becomes null for them and the else branch
			// below handles it.
			CurrentCharactersTurn = objs[0].character;
			if (CurrentCharactersTurn != null)
			{
				ActiveTurnCharactersId = CurrentCharactersTurn.UNIQUE_ID;
			}
			else
			{
				// A hazard turn keeps the new order, clears the tracked id and advances after one
				// second. Because the id is empty, GoToNextTurn accepts the null caller.
				ActiveTurnCharactersId = ShortGuid.Empty;
				Debug.Log("Probably just did a hazard? go to next turn");
				mTurnOrder = objs;
				UpdateTurnOrderUI(false);

				GoToNextTurn(null, 1);
				
				return false;
			}
		}
		else
		{
			// No entries at all: objs is set to null, and the checks further down treat that as a
			// broken order.
			objs = null;
			// Oh lord what do i do here??
			// We already checked to see if all sides are dead, so soft locked at this point?
		}
		
		// Forced-front characters and finishing channelers are not marked as acted.
		if (CurrentCharactersTurn != ForceToFrontOfOrder && !skipTurnStartPhase && CurrentCharactersTurn != null)
		{
			ActedThisRound.Add(CurrentCharactersTurn);
		}
		// The forced-front request applies to one calculation only.
		ForceToFrontOfOrder = null;
		
		// The old order is replaced by a fresh list with the new entries.
		mTurnOrder = new List<TurnOrderCalculationObject>();
		string order = "";
		if(objs != null)
		{
			foreach(TurnOrderCalculationObject obj in objs)
			{
				order += obj.character + ",";
				mTurnOrder.Add(obj);
			}
		}
		
		Debug.Log("Turn order " + order);

		BaseClass currentCharacter = GetCurrentCharactersTurn();
		
		bool skipTheRestOfTurnPhases = false;
		// Clears any skill left from the previous turn, so stray animation callbacks are ignored.
		SetQueuedAbility(null);

		if (currentCharacter != null)
		{
			FModSounds.Instance.PlayOneShot(FModEvents.NewTurn);
			// A true result from StartCombatTurn makes the turn skip at the end of this method.
			skipTheRestOfTurnPhases = currentCharacter.StartCombatTurn();
			AchievementManager.Instance.OnNewTurn(currentCharacter);
		}
		
		// Skill bar and team panels only switch to the new actor after deployment has finished.
		if (mTurnOrder.Count > 0 && mCellGrid.HasFinishedDeployment)
		{
			SetupCurrentCharacter();
		}

		// The intro animation plays only for the first turn of the opening round, when exactly one
		// character has acted.
		UpdateTurnOrderUI(mNumRounds == 0 && ActedThisRound.Count == 1);
		ClearLineOfSightObjects();
		
		if (objs != null && objs[0] != null)
		{
			// A channel entry that just came to the front has been used and is removed.
			if (objs.Count > 0 && objs[0] is ChannelingDelayObject)
			{
				ChannelingDelayObjects.Remove(objs[0] as ChannelingDelayObject);
			}
		}
		else
		{
			// With no order at all, every non-party channel is interrupted and the turn is forced
			// to skip.
			Debug.LogWarning("turn order is null");
			for (var index = 0; index < ChannelingDelayObjects.Count; index++) // interrupt all non player channels if the turn order glitches
			{
				if (!ChannelingDelayObjects[index].character.IsGoodGuy)
				{
					ChannelingDelayObjects[index].character.InterruptCasting(null);
					index--;
				}
			}

			skipTheRestOfTurnPhases = true; // We just set, interrupted right into the next turn so no need to call this again!
		}

		// The current character skips its turn when CanTauntAttack is false, it is unconscious, or
		// a skip was requested. The grid waits, the skill bar is disabled and the next turn is
		// requested after 2 seconds.
		if (!CurrentCharactersTurn.CanTauntAttack || !CurrentCharactersTurn.IsConscious || skipTheRestOfTurnPhases)
		{
			Instance.CellGrid.CellGridState = new CellGridStateWaitingForInput(Instance.CellGrid, GetCurrentCharactersTurn().StageObject.CharacterUnit);

			DisableAllAbilitiesOnTaskBar();
			mCombatState = CombatState.WAITING;
			GoToNextTurn(GetCurrentCharactersTurn(), 2);
			return false; // skip turn
		}

		return true; // dont skip turn
	}

	/// <summary>
	/// Clears the acted list and the order, so the next CalculateTurnOrder rebuilds both from
	/// scratch.
	/// </summary>
	public void ChangeTeams()
	{
		ActedThisRound = new List<BaseClass>();
		mTurnOrder = new List<TurnOrderCalculationObject>();
	}

	/// <summary>
	/// Removes every existing entry for the character and inserts a delayed-turn entry just before
	/// the first round separator, which is the end of the current round. The character is also
	/// removed from ActedThisRound so it acts again this round. Nothing is inserted if the order
	/// has no separator.
	/// </summary>
	public void AddToFrontOfTurnOrder(BaseClass character)
	{
		for (int i = 0; i < mTurnOrder.Count; i++)
		{
			if (mTurnOrder[i].character != null && mTurnOrder[i].character == character) // Remove dupes if it's found
			{
				mTurnOrder.RemoveAt(i--);
				continue;
			}
				
			// Removing entries first (with i-- and continue) keeps duplicates out before the
			// insertion point is reached.
			if (mTurnOrder[i] is NewRoundTurnorderObj)
			{
				TurnOrderDelayTurnCalculationObject t = new TurnOrderDelayTurnCalculationObject();
				t.character = character;
				t.speedPool = -1;
				mTurnOrder.Insert(i, t);
				ActedThisRound.Remove(character);
				break;
			}
		}
	}

	/// <summary>
	/// True when the last CalculateLineOfSight left a partial-cover marker on this cell; the answer
	/// depends on the last targeting pass.
	/// </summary>
	public bool IsPartiallyBlockedCell(Cell c)
	{
		return PartialLineOfSightObjects.Find(new System.Predicate<PartialLoSBlockedCell>((PartialLoSBlockedCell cell) => { return cell.Cell == c; })) != null;
	}

	public void ClearPushPullObjects()
	{
		foreach (GameObject c in PushPullObjects)
		{
			Destroy(c);
		}
		PushPullObjects = new List<GameObject>();
	}
	
	/// <summary>
	/// Push/pull markers are always destroyed. Line-of-sight and partial-cover markers, including
	/// the half-damage markers, are destroyed unless onlyClearPushPull is true.
	/// </summary>
	public void ClearLineOfSightObjects(bool onlyClearPushPull = false)
	{
		ClearPushPullObjects();

		if (!onlyClearPushPull)
		{
			foreach (GameObject c in LineOfSightObjects)
			{
				Destroy(c);
			}
			LineOfSightObjects = new List<GameObject>();

			foreach (PartialLoSBlockedCell c in PartialLineOfSightObjects)
			{
				Destroy(c.gameObject);
			}
			PartialLineOfSightObjects = new List<PartialLoSBlockedCell>();
		}
	}

	public int _DoLineOfSightCellToCellCalculations(MyHexagon start, MyHexagon end, ObstructionTypeEnum obstructionType) // Used for when there is enough wall blocking to partially block is, or for full block
	{
		// Four anchor points on each hex give 4 × 4 = 16 sight lines.
		Transform[] startPositions = new Transform[] { start.Top.transform, start.Left.transform, start.Right.transform, start.Bottom.transform };
		Transform[] endPositions = new Transform[] { end.Top.transform, end.Left.transform, end.Right.transform, end.Bottom.transform };
		// Each sight line counts at most once, so the result is between 0 and 16.
		int numTimesBlocked = 0;
		for (int i = 0; i < startPositions.Length; i++)
		{
			for (int j = 0; j < endPositions.Length; j++)
			{
				// Linecast hits on the two end hexes themselves are ignored.
				RaycastHit2D[] hitsBetweenTwoCells = Physics2D.LinecastAll(startPositions[i].position, endPositions[j].position);
				foreach (RaycastHit2D thing in hitsBetweenTwoCells)
				{
					var hitCell = thing.collider.GetComponent<MyHexagon>();
					if (hitCell != null && hitCell != start && hitCell != end)
					{
						if (hitCell.Obstacle != null && hitCell.Obstacle.ObstructionType == obstructionType ||
						    hitCell.Unit != null && hitCell.Unit.ObstructionType == obstructionType)
						{
							numTimesBlocked += 1;
							break;
						}
					}
				}
			}
		}

		// Callers use 15 or more blocked lines as no sight through a FULL obstruction, and 12 or
		// more as partial cover from PARTIAL ones.
		return numTimesBlocked;
	}
	
	/*
	 * This function will detect if any objects are in the way of the attack, this doesn't mean the attack works, only if it's possible to work
	 */
	public void CalculateLineOfSight(BaseSkill skill, ref List<Cell> cellsToCheck)
	{
		// For each candidate cell, a line is traced from the caster's cell to the target cell, and
		// the blockers found along it decide normal, partial or no sight. Partial cover places a
		// marker, and no sight places a marker and removes the cell from cellsToCheck through the
		// ref parameter. Ranged and spell damage also mark adjacent opponents with half-damage
		// icons. Markers from the previous call are destroyed first.
		ClearLineOfSightObjects();

		BaseUnitStageObject currentCharacterStageObject = GetCurrentCharactersTurn().StageObject;
		List<Cell> added = new List<Cell>();

		for (int i = 0; i < cellsToCheck.Count; i++)
		{
			// A skill that can target empty cells checks every cell; other skills only check cells
			// that have a unit.
			BaseUnitStageObject targetCharacterStageObject = CellGrid.GetUnitOfCell(cellsToCheck[i]) as BaseUnitStageObject;
			if (skill.CanTargetEmptyCell || targetCharacterStageObject != null && cellsToCheck.Contains(targetCharacterStageObject.Cell))
			{
				// Check surrounding area in a distance of RANGE
				RaycastHit2D[] raycastHits = Physics2D.LinecastAll(currentCharacterStageObject.Cell.transform.position, cellsToCheck[i].transform.position);
				// Collects the hexes that block the direct line from caster to target.
				List<MyHexagon> targetsLosCalculations = new List<MyHexagon>();
				
				foreach (var hit in raycastHits)
				{
					var myHexagon = hit.collider.GetComponent<MyHexagon>();
					var unit = CellGrid.GetUnitOfCell(myHexagon) as BaseUnitStageObject;
					// A hex blocks when its obstacle obstructs. A unit blocks when it obstructs
					// and is not the target, and it must also stand next to the target and more
					// than one hex from the caster.
					if ((myHexagon != null && myHexagon.Obstacle != null && myHexagon.Obstacle.ObstructionType != ObstructionTypeEnum.NONE) ||
					    (unit != null && unit.ObstructionType != ObstructionTypeEnum.NONE && unit != targetCharacterStageObject && targetCharacterStageObject != null && myHexagon.GetDistance(targetCharacterStageObject.Cell) == 1 
					                                                                                                                                 && unit.Cell.GetDistance(skill.Caster.StageObject.Cell) > 1
					                                                                                                                                 /*this last logic is related to wheelmans getting blocked by themselves it's close together*/))
					{
						// LOS_ONLY_FULL_BLOCKED skills ignore obstacles that are only partial;
						// units and other obstacles are still kept.
						if (myHexagon.Obstacle == null || skill.RequiresLineOfSight != LineOfSightType.LOS_ONLY_FULL_BLOCKED || (skill.RequiresLineOfSight == LineOfSightType.LOS_ONLY_FULL_BLOCKED && myHexagon.Obstacle.ObstructionType == ObstructionTypeEnum.FULL))
						{
							targetsLosCalculations.Add(myHexagon);
						}
					}
				}

				MyHexagon caster = currentCharacterStageObject.Cell as MyHexagon;

				const int NormalSight = 0;
				const int PartialSight = 1;
				const int NoLos = 2;

				// foundSight can only get worse as blockers are checked: normal, then partial,
				// then none.
				int foundSight = NormalSight;
				for (int q = 0; q < targetsLosCalculations.Count; q++)
				{
					if (foundSight == NoLos)
					{
						break;
					}

					// A full obstacle on the line triggers the 16-line count: 15 or more blocked
					// lines means no sight; fewer means partial.
					if (targetsLosCalculations[q].Obstacle != null && targetsLosCalculations[q].Obstacle.ObstructionType == ObstructionTypeEnum.FULL)
					{
						MyHexagon target = (cellsToCheck[i] as MyHexagon);
						if (_DoLineOfSightCellToCellCalculations(caster, target, ObstructionTypeEnum.FULL) >= 15)
						{
							foundSight = NoLos;
						}
						else
						{
							foundSight = PartialSight;
						}
					}
					else if (foundSight == NormalSight && targetsLosCalculations[q].GetDistance(caster) > 1)
					{
						// A blocker not next to the caster that is an opponent of the caster and
						// stands next to the target starts the partial-cover line count. Any other
						// such blocker gives partial sight at once.
						if (targetsLosCalculations[q].Unit != null && targetsLosCalculations[q].Unit.CharacterClass.IsGoodGuy != skill.Caster.IsGoodGuy)
						{
							MyHexagon thingBlockingMyView = (cellsToCheck[i] as MyHexagon);
							if (targetsLosCalculations[q].GetDistance(thingBlockingMyView) == 1)
							{
								// The count goes from target to caster and needs 12 of 16 lines
								// through partial obstructions. A blocker with guardingBuff gives
								// no sight instead of partial.
								if (_DoLineOfSightCellToCellCalculations(thingBlockingMyView, caster, ObstructionTypeEnum.PARTIAL) >= 12)
								{
									if (targetsLosCalculations[q].Unit.CharacterClass.HasBuff("guardingBuff"))
									{
										foundSight = NoLos;
									}
									else
									{
										foundSight = PartialSight;
									}
								}
							}
						}
						else
						{
							foundSight = PartialSight;
						}
					}
				}

				if (targetCharacterStageObject != null)
				{
					// Outcomes only matter for cells with a unit; empty target cells are neither
					// marked nor removed here.
					switch (foundSight)
					{
						case PartialSight:
							// Partial cover only marks opponents, and only when neither the skill
							// nor the caster ignores partial cover.
							if (targetCharacterStageObject.CharacterClass.IsGoodGuy != currentCharacterStageObject.CharacterClass.IsGoodGuy &&
							    skill.RequiresLineOfSight != LineOfSightType.LOS_PARTIAL_TREATED_AS_NOTHING &&
							    skill.RequiresLineOfSight != LineOfSightType.LOS_ONLY_FULL_BLOCKED && 
							    !skill.Caster.HasBuffIgnoringPartialLOS() &&
							    !skill.Caster.HasHarlandsSpyglass()
								)
							{
								GameObject partialLosMarker = Instantiate(Loader.Instance.LoadAsset("Prefabs/Combat/HexPrefabs/PartialLineOfSight.prefab"), targetCharacterStageObject.GetCenterOfCharacter().position, Quaternion.identity);
								partialLosMarker.GetComponent<PartialLoSBlockedCell>().Cell = targetCharacterStageObject.Cell;
								PartialLineOfSightObjects.Add(partialLosMarker.GetComponent<PartialLoSBlockedCell>());
							}
							break;
						case NoLos:
							GameObject noLosMarker = Instantiate(Loader.Instance.LoadAsset("Prefabs/Combat/HexPrefabs/NoLineOfSight.prefab"), targetCharacterStageObject.GetCenterOfCharacter().position, Quaternion.identity);
							LineOfSightObjects.Add(noLosMarker);
							
							// Cells with no sight are collected and removed after the loop, so the
							// index over cellsToCheck stays valid while looping.
							added.Add(targetCharacterStageObject.Cell);
							break;
					}
				}
			}
		}
		
		// Ranged and spell damage with adjacent opponents: each adjacent opponent gets a
		// half-damage marker unless the caster's amulet check passes.
		if (skill.CurrentSkillTypeClassification == SkillTypeClassification.RANGE_DMG || skill.CurrentSkillTypeClassification == SkillTypeClassification.SPELL_DMG)
		{
			if (!skill.Caster.CheckForAmuletOfStillness())
			{
				var adjCells = skill.Caster.StageObject.Cell.GetNeighbourOpponents(!currentCharacterStageObject.CharacterClass.IsGoodGuy);
				for (int i = 0; i < adjCells.Count; i++)
				{
					// Stored in the partial list so ClearLineOfSightObjects destroys these markers
					// with the others.
					var halfCov = Instantiate(Loader.Instance.LoadAsset("Prefabs/Combat/HexPrefabs/HalfDamage.prefab"), adjCells[i].CharacterClass.StageObject.GetCenterOfCharacter().position - new Vector3(0, 15, 0), Quaternion.identity);
					PartialLineOfSightObjects.Add(halfCov.GetComponent<PartialLoSBlockedCell>());
				}
			}
		}
			
		// Remove the blocked cells
		for (int i = 0; i < added.Count; i++)
		{
			cellsToCheck.Remove(added[i]);
		}
	}

	public void DisableAllAbilitiesOnTaskBar()
	{
		mSkillBarObject.DisableAllAbilities();
	}

	// used to track we have the right character here since we could be doing inspection instead
	private ShortGuid ActiveTurnCharactersId = ShortGuid.Empty;

	// This shows the turn order that will be going on
	private void UpdateTurnOrderUI(bool playIntro)
	{
		TurnOrderUI.SetTurnOrder(mTurnOrder, playIntro);
	}

	/// <summary>
	/// Runs once after grid setup. It enables the skill bar and applies each string in
	/// StartOfCombatDebuffsForEnemies to every enemy; only "Drunk" is recognised, as DebuffDrunk
	/// with the value 99.
	/// </summary>
	private void DelayOfCombat()
	{
		mCombatState = CombatState.CHOOSE_ACTION;
		mSkillBarObject.IsActive = true; // Enable skill bar at beginning of turn. We add this check to not enable the skillbar during the phase that we remove buffs/ show new turn.
		
		foreach (BaseClass c in mEnemies)
		{
			foreach (string debuff in Instance.StartOfCombatDebuffsForEnemies)
			{
				if (debuff == "Drunk")
				{
					c.AddDebuff(new DebuffDrunk(c, null, 99));
				}
			}
		}
	}

	public bool CalculateTurnOrder()
	{
		return CalculateTurnOrder(false);
	}

	public bool CanWeAdvanceToNextTurn = false;

	/// <summary>
	/// Adds the options value minus 1 to the local speed. Example: space held (1.5) with option 2
	/// gives 2.5. Any result of 0 or below, or above 1000, falls back to 1; for instance option -1
	/// with no space gives -1, so 1 is returned.
	/// </summary>
	public float CombatSpeed
	{
		get
		{
			float spd = mCombatSpeed + (GlobalPrefabs.Instance.SystemOptions.CombatSpeed - 1f);
			if (spd <= 0 || spd > 1000)
			{
				spd = 1;
			}
			return spd;
		}
	}

	public bool AbilityIsAnimating = false;
	public bool IsCombatWaiting = false;

	/// <summary>
	/// Handles input during combat. Holding the details button swaps the grid into a cell-details
	/// state and remembers the previous state. Left shift or the right trigger starts and ends path
	/// planning. F10 forces the next turn when debug is allowed. The remaining keys are debug tools
	/// that only work while debug is enabled and the grid is waiting for input or has a unit
	/// selected.
	/// </summary>
	private void Update()
	{
		if (CellGrid != null && CellGrid.CellGridState != null)
		{
			if (TioInputManager.Instance.DetailsButtonHeld) // move this to combat engine or update on the tasbar logic
			{
				detailsButtonHeld = true;
				// spawn a new cell grid state if we arent clicking a new
				if (CellGrid.CellGridState is CellGridStateUnitSelected || CellGrid.CellGridState is CellGridStateAbilitySelected || CellGrid.CellGridState is CellGridStateDeploymentPhase)
				{
					// The deployment state is reset to its current cell before it is swapped out.
					if (CellGrid.CellGridState is CellGridStateDeploymentPhase)
					{
						(CellGrid.CellGridState as CellGridStateDeploymentPhase).ResetToCurrentCell();
					}
					// prevState is restored when the button is released.
					prevState = CellGrid.CellGridState;
					CellGrid.CellGridState = new CellGridStateCellDetails(CellGrid);
				}
			}
			else if (detailsButtonHeld)
			{
				detailsButtonHeld = false;
				// if is a detailed view and we disabled the current state, refresh the current state
				if (CellGrid.CellGridState is CellGridStateCellDetails)
				{
					// it probably should return the original, but not sure if that'll matter
					if (prevState is CellGridStateDeploymentPhase)
					{
						// Coming back to deployment hides every cell overlay and creates a fresh
						// deployment state instead of reusing the old one.
						for (int i = 0; i < CellGrid.Cells.Count; i++)
						{
							CellGrid.Cells[i].HideAll(); // THIS DISABLES OVERLAY FROM SKILLS
						}
						
						CellGrid.CellGridState = new CellGridStateDeploymentPhase(CellGrid);
					}
					else
					{
						// Other states are restored as the same object.
						CellGrid.CellGridState = prevState;
					}
				}
			}
		}


		if (Instance.IsCombatActive)
		{
			// Holding space speeds combat up to 1.5; see CombatSpeed.
			if (Keyboard.current.spaceKey.isPressed)
			{
				mCombatSpeed = 1.5f;
			}
			else
			{
				mCombatSpeed = 1f;
			}

			// Planning only starts in the unit-selected state, and the cursor changes to show a
			// drawn path.
			if ((Keyboard.current.leftShiftKey.wasPressedThisFrame || (Gamepad.current != null && Gamepad.current.rightTrigger.wasPressedThisFrame)) && CellGrid?.CellGridState is CellGridStateUnitSelected)
			{
				TioInputManager.Instance.SetCursor(CursorType.DRAW_PATH);
				(CellGrid.CellGridState as CellGridStateUnitSelected).StartPlanningPath();
			}

			if ((Keyboard.current.leftShiftKey.wasReleasedThisFrame || (Gamepad.current != null && Gamepad.current.rightTrigger.wasReleasedThisFrame)) && CellGrid?.CellGridState is CellGridStateUnitSelected)
			{
				TioInputManager.Instance.SetCursor(CursorType.HAND);
				(CellGrid.CellGridState as CellGridStateUnitSelected).EndPlanningPath();
			}

			// Force next character's turn
			if (Keyboard.current.f10Key.wasPressedThisFrame)
			{
				// Passes the current character, so GoToNextTurn's id check accepts the call.
				if (Boot.AllowDebufForceNextTurn || Boot.ALLOW_DEBUG)
				{
					GoToNextTurn(Instance.GetCurrentCharactersTurn());
				}
			}

			// && binds tighter than ||, so this reads: debug enabled and the grid either waiting
			// for input or with a unit selected.
			if (ConsoleInitializer.mDebugEnabled && mCellGrid.CellGridState is CellGridStateWaitingForInput || (ConsoleInitializer.mDebugEnabled && mCellGrid.CellGridState is CellGridStateUnitSelected))
			{
				// Shift+X sets the hovered unit's spirit base value to 100 and refreshes its
				// panel.
				if (Keyboard.current.leftShiftKey.isPressed && Keyboard.current.xKey.wasPressedThisFrame)
				{
					// Apply resolve charges
					RaycastHit2D hit = Physics2D.Raycast(CameraAnimManager.GetCamera().ScreenToWorldPoint(Mouse.current.position.ReadValue()), Vector2.zero);
					if (hit.collider != null && hit.collider.name == "Hexagon")
					{
						Unit u = CellGrid.GetUnitOfCell(hit.collider.GetComponent<Cell>());
						u.CharacterClass.GetSubStat(CharacterEnums.CharacterSubStats.SPIRIT).BaseValue = 100;
						UpdatePlayerStatsUI(u.CharacterClass);
					}
				}
				else if (Keyboard.current.zKey.wasPressedThisFrame)
				{
					// Commit seppuku, or kills a hex
					RaycastHit2D hit = Physics2D.Raycast(CameraAnimManager.GetCamera().ScreenToWorldPoint(Mouse.current.position.ReadValue()), Vector2.zero);
					if (hit.collider != null && hit.collider.name == "Hexagon")
					{
						Unit u = CellGrid.GetUnitOfCell(hit.collider.GetComponent<Cell>());
						if (u != null && u.CharacterClass != null)
						{
							// With shift held, Z drops the hovered unit to 1 HP; without shift, it
							// sets HP far below zero, runs the debug death and sets the value
							// again.
							if (Keyboard.current.leftShiftKey.isPressed)
							{
								u.CharacterClass.GetSubStat(CharacterEnums.CharacterSubStats.HP).BaseValue = 1;
							}
							else
							{
								u.CharacterClass.GetSubStat(CharacterEnums.CharacterSubStats.HP).BaseValue = -99999;
								u.CharacterClass.DEBUG_ON_DEATH();
								u.CharacterClass.GetSubStat(CharacterEnums.CharacterSubStats.HP).BaseValue = -99999;
							}
						}
					}
				}
				else if (Keyboard.current.endKey.wasPressedThisFrame)
				{
					// The End key flips the hovered unit's facing.
					RaycastHit2D hit = Physics2D.Raycast(CameraAnimManager.GetCamera().ScreenToWorldPoint(Mouse.current.position.ReadValue()), Vector2.zero);
					if (hit.collider != null && hit.collider.name == "Hexagon")
					{
						Unit u = CellGrid.GetUnitOfCell(hit.collider.GetComponent<Cell>());
						u.CharacterClass.StageObject.SetFacing(!u.CharacterClass.StageObject.IsFacingRight);
					}
				}
				else if (Keyboard.current.leftCtrlKey.isPressed && Mouse.current.leftButton.wasPressedThisFrame) // Debug - Grab character and drop them onto a cell
				{
					// Ctrl+click picks up the hovered unit for dragging.
					RaycastHit2D hit = Physics2D.Raycast(CameraAnimManager.GetCamera().ScreenToWorldPoint(Mouse.current.position.ReadValue()), Vector2.zero);
					if (hit.collider != null && hit.collider.name == "Hexagon")
					{
						mDebugCharacterDragged = CellGrid.GetUnitOfCell(hit.collider.GetComponent<Cell>());
					}
				}
				else if (mDebugCharacterDragged != null && !Mouse.current.leftButton.isPressed)
				{
					// Releasing the mouse drops the dragged unit onto a free hex: the old cell is
					// cleared, the new one occupied, the unit moved and all cell states refreshed.
					RaycastHit2D hit = Physics2D.Raycast(CameraAnimManager.GetCamera().ScreenToWorldPoint(Mouse.current.position.ReadValue()), Vector2.zero);
					if (hit.collider != null && hit.collider.name == "Hexagon" && !hit.collider.GetComponent<Cell>().IsTaken)
					{
						mDebugCharacterDragged.Cell.SetOccupiedObject(null);
						mDebugCharacterDragged.Cell = hit.collider.GetComponent<Cell>();
						mDebugCharacterDragged.Cell.SetOccupiedObject(mDebugCharacterDragged.CharacterClass.StageObject);
						mDebugCharacterDragged.transform.position = mDebugCharacterDragged.Cell.transform.position;
						CellGrid.RefreshAllCellStates();
					}
					// The drag ends whether or not the drop landed on a free hex.
					mDebugCharacterDragged = null;
				}
			}
		}
	}

	/// <summary>
	/// Only active during combat. Shows the target panel for the unit on the cell, or hides it for
	/// an empty cell.
	/// </summary>
	public void UpdateTargetUI(Cell cell)
	{
		if (Instance.IsCombatActive)
		{
			Unit u = CellGrid.GetUnitOfCell(cell);
			var character = u == null ? null : u.CharacterClass;
			ShowTargettingUi(character);
		}
	}
	
	public void RefreshTargetUI()
	{
		if (Instance.IsCombatActive)
		{
			mTargetUI.RefreshData();
		}
	}

	/// <summary>
	/// A null character hides both the target panel and the enemy team's target info.
	/// </summary>
	public void ShowTargettingUi(BaseClass character)
	{
		if (character != null)
		{
			mTargetUI.Show();
			mTargetUI.SetCharacter(character);
		}
		else
		{
			mTargetUI.Hide();
			mEnemyTeamStats.HideTargetInfo();
		}
	}

	public BaseClass GetTargetedCharacter()
	{
		return mTargetUI.mCharacter;
	}

	/// <summary>
	/// The panel shows the first target; the enemy team panel receives the whole list. An empty
	/// list changes nothing.
	/// </summary>
	public void UpdateTargetDetailsUI(BaseClass caster, List<BaseClass> targets, BaseSkill skill)
	{
		if (targets.Count > 0 && mTargetUI != null && mEnemyTeamStats != null)
		{
			mTargetUI.SetTargetDetails(caster, targets[0], skill);
			mEnemyTeamStats.ShowTargetInfo(caster, skill, targets);
		}
	}

	/// <summary>
	/// Stores the action and returns its ID; the ID is the key for RemoveCombatActionForTurn.
	/// </summary>
	public ShortGuid AddCombatActionOnTurn(CombatActionOnAnotherTurn ca)
	{
		mCombatActionsOnStartOfTurn.Add(ca);
		return ca.ID;
	}

	public void RemoveCombatActionForTurn(ShortGuid id)
	{
		mCombatActionsOnStartOfTurn.RemoveAll(new System.Predicate<CombatActionOnAnotherTurn>((CombatActionOnAnotherTurn d) => { return d.ID == id; }));
	}

	/// <summary>
	/// Only party members change spirit; enemies are ignored. The amount comes from
	/// SpiritGenAmounts for the given action.
	/// </summary>
	public void GenerateSpirit(BaseClass character, SpiritChangeAction action)
	{
		if (character.IsGoodGuy)
		{
			int amount = SpiritGenAmounts.Instance.GetSpiritFromAction(action);
			character.ModifySpirit(amount, true, false);
		}
	}

	/// <summary>
	/// Routes the character to the panel of its own side; null is ignored.
	/// </summary>
	public void AddCharacterToTeamStats(BaseClass player)
	{
		if (player != null)
		{
			if (player.IsGoodGuy)
			{
				mPlayerTeamStats.AddPlayer(player);
			}
			else
			{
				mEnemyTeamStats.AddPlayer(player);
			}
		}
	}

	public void UpdatePlayerStatsUI(BaseClass player)
	{
		if (player != null)
		{
			if (player.IsGoodGuy)
			{
				mPlayerTeamStats.UpdatePlayerInfo(player);
			}
			else
			{
				mEnemyTeamStats.UpdatePlayerInfo(player);
			}

			// The buff/debuff row is only updated when the character has a stats UI entry.
			PlayerStatsUI ps = GetPlayerStatsUI(player);
			if (ps != null)
			{
				ps.UpdateBuffDebuffInfo();
			}
		}
	}

	/// <summary>
	/// Looks only in the panel for the character's side and may return null.
	/// </summary>
	public PlayerStatsUI GetPlayerStatsUI(BaseClass player)
	{
		PlayerStatsUI ps = null;
		if (player.IsGoodGuy)
		{
			ps = mPlayerTeamStats.GetPlayerStatsUI(player);
		}
		else
		{
			ps = mEnemyTeamStats.GetPlayerStatsUI(player);
		}
		
		return ps;
	}

	/// <summary>
	/// Returns the live list itself, so changes made by callers affect combat directly.
	/// </summary>
	public List<BaseEnemy> GetEnemies()
	{
		return mEnemies;
	}
	
	/// <summary>
	/// Removes null (including destroyed) entries from mEnemies as a side effect, then returns a
	/// new list.
	/// </summary>
	public List<BaseClass> GetEnemiesAsBaseClass()
	{
		var enemies = new List<BaseClass>();
		for (int i = 0; i < mEnemies.Count; i++)
		{
			if (mEnemies[i] == null)
			{
				mEnemies.RemoveAt(i--);
				continue;
			}
			
			enemies.Add(mEnemies[i]);
		}
		
		return enemies;
	}

	/// <summary>
	/// Matches by instance ID of the stage GameObject; returns null when no enemy owns it.
	/// </summary>
	public BaseEnemy GetEnemyByStageObject(GameObject g)
	{
		for (int i = 0; i < mEnemies.Count; i++)
		{
			if (g.GetInstanceID() == mEnemies[i].StageObject.GetStageObject().GetInstanceID())
			{
				return mEnemies[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Returns alive enemies plus the whole current party, dead members included.
	/// </summary>
	public List<BaseClass> GetCharacters()
	{
		List<BaseClass> characters = new List<BaseClass>();
		foreach (BaseClass bc in mEnemies)
		{
			characters.Add(bc);
		}
		foreach (BaseClass bc in PartyManager.Instance.GetCurrentParty())
		{
			characters.Add(bc);
		}
		return characters;
	}

	public void AddVoidPortal()
	{
		StartCoroutine(_addVoidPortal());
	}

	/// <summary>
	/// Places a void portal. It waits until the grid is set up or the side is chosen, then one
	/// second, then until every alive party member has a cell. It takes the first shuffled free,
	/// valid cell on the far side of the first party member, more than 700 units away horizontally
	/// and at least 650 from every existing portal. If none qualifies, the random cell picked first
	/// is used.
	/// </summary>
	IEnumerator _addVoidPortal()
	{
		while (!CellGrid.IsCellGridSetup && !IsSideSelectedYet)
		{
			yield return null;
		}
		
		yield return new WaitForSeconds(1f);

		// Fallback cell if the search below finds nothing.
		Cell randomCell = CellGrid.Cells[UnityEngine.Random.Range(0, CellGrid.Cells.Count)];

		List<Vector3> partyPositions = new List<Vector3>();

		foreach (BaseClass bc in PartyManager.Instance.GetCurrentAliveParty())
		{
			while (bc.StageObject.Cell == null)
			{
				yield return null;
			}
			partyPositions.Add(bc.StageObject.Cell.transform.position);
		}

		List<Cell> cl = new List<Cell>(CellGrid.Cells);
		Utility.Shuffle(cl);

		for (int i = 0; i < cl.Count; i++)
		{
			if (!cl[i].IsTaken && cl[i].ValidHexInCombat)
			{
				// If the party started on the left, only cells to the right of the first member
				// qualify, and the other way round.
				if ((Instance.StartCombatOnLeft && cl[i].transform.position.x > partyPositions[0].x)
				    || (!Instance.StartCombatOnLeft && cl[i].transform.position.x < partyPositions[0].x))
				{
					if (Mathf.Abs(cl[i].transform.position.x - partyPositions[0].x) > 700)
					{
						//If empty or valid will we be able to fit it on
						bool foundNothingInCell = true;
						foreach (VoidBreachTile vbt in _VoidBreachTiles)
						{
							if (Vector2.Distance(cl[i].transform.position, vbt.transform.position) < 650)
							{
								foundNothingInCell = false;
								break;
							}
						}

						if (foundNothingInCell)
						{
							randomCell = cl[i];
							break;
						}
					}
				}
			}
		}
		
		randomCell = CellGrid.GetClosestCellToPosition(randomCell.transform.position);
		var spawnedObject = Instantiate(VoidPortalPrefab, TioDungeons.Instance.CurrentCombatTile.transform);
		spawnedObject.transform.position = randomCell.transform.position;
		spawnedObject.GetComponent<VoidBreachTile>().OurCell = randomCell;
		_VoidBreachTiles.Add(spawnedObject.GetComponent<VoidBreachTile>());
			
		// this will make sure we check that our objects are added, so we dont get 3 warnings, just 3 individual spawns
		yield return new WaitForSeconds(2f);
		// Only the first portal of a fight shows the warning; EndCombat re-arms it.
		if (CanShowVoidPortalWarning)
		{
			CanShowVoidPortalWarning = false;
			GameObject go = Instantiate(Loader.Instance.LoadAsset("Prefabs/Combat/GeneralEffects/VoidBreachWarning/VoidBreachWarning.prefab"), Vector3.zero, Quaternion.identity);
			go.GetComponent<RectTransform>().SetParent(GameObject.FindGameObjectWithTag("Canvas").transform, false);
			go.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -500);
		}
	}

	/// <summary>
	/// Accepts at most one call per turn. It needs CanWeAdvanceToNextTurn and no forced ability
	/// running, and the caller must be the active character unless no active id is tracked. It
	/// disarms the flag and clears the id, so repeated calls for the same turn are ignored until
	/// CalculateTurnOrder re-arms it.
	/// </summary>
	public void GoToNextTurn(BaseClass character, int delay=0)
	{
		Debug.Log("gotonextturn? = " + CanWeAdvanceToNextTurn + " | IsForcingAbility = " + IsForcingAbility);
		if (CanWeAdvanceToNextTurn)
		{
			// A null caller only passes when no active id is tracked, because the first test
			// short-circuits before character is read.
			if (ActiveTurnCharactersId == ShortGuid.Empty || ActiveTurnCharactersId == character.UNIQUE_ID)
			{
				if (!IsForcingAbility)
				{
					CanWeAdvanceToNextTurn = false;
					ActiveTurnCharactersId = ShortGuid.Empty;
					// delay is an int, so this call resolves to the float overload rather than to
					// this method.
					GoToNextTurn(delay);
				}
			}
			else
			{
				Debug.LogWarning("Just tried to go to the next turn for the wrong character! probably from a channel that needs something updated. Don't worry, shouldnt break anything????");
			}
		}
	}

	/// <summary>
	/// Resets the grid to waiting, zooms the camera out and closes the item UI even when combat has
	/// ended. The turn coroutine only starts while combat is active.
	/// </summary>
	public void GoToNextTurn(float delay) // pass in seconds:int for timer delay
	{
		Instance.CellGrid.CellGridState = new CellGridStateWaitingForInput(Instance.CellGrid);
		
		CameraAnimManager.Instance.Effects.ZoomOut();
		CameraAnimManager.Instance.Effects.TiltShiftOff();
		PlayerInventory.Instance.ForceCloseUseItemUi();

		if (!IsCombatActive)
		{
			return;
		}
		
		// The aim direction is reset to RIGHT for the next actor.
		AimDirection = HexDirection.RIGHT;
		StartCoroutine(CoroutineGoToNextTurn(delay));
		return;
	}
	
	bool detailsButtonHeld = false;
	CellGridState prevState;

	/// <summary>
	/// Finishes the current turn and decides what happens next. It waits on the camera zoom,
	/// attacks of opportunity, end-of-round blockers, dialogue, scripted events, camera animation
	/// (at most 2 seconds) and death animations. It then forces death if the whole party is knocked
	/// down, and ends combat in defeat or victory or hands over to the grid for the next turn.
	/// </summary>
	IEnumerator CoroutineGoToNextTurn(float delay) // got to next turn
	{
		Instance.DisableAllAbilitiesOnTaskBar();

		if (delay > 0)
		{
			yield return new WaitForSeconds(delay);
		}

		while (CameraAnimManager.Instance.Effects.IsZoomedIn)
		{
			yield return null;
		}

		// A delayed-turn entry at the front has now been used up.
		if (mTurnOrder.Count > 0 && mTurnOrder[0] is TurnOrderDelayTurnCalculationObject)
		{
			mTurnOrder.RemoveAt(0);
		}
		
		EventManager.Instance.TriggerEndOfCombatTurn(GetCurrentCharactersTurn());
		
		Debug.Log("Going to next turn");
		Debug.Log("AOO?="+ AttackOfOpportunityInProgress);
		
		// The next turn waits until any attack of opportunity has finished.
		while (AttackOfOpportunityInProgress) // If there is an attack of opportunity in progress, wait for the main attack to finish before going to the next turn
		{
			yield return null;
		}

		IsNewRound = false;

		IsCombatWaiting = true;
		
		int numTriggersBefore = EventManager.Instance.EndOfCombatTurnListeners.Count; // store how many events get called before we wait for combat blocks, if they add more we call those too!
		// Blocker expiry times are measured from this moment.
		float waitStart = Time.time;
		while (mEndOfRoundBlocks.Count > 0)
		{
			// End-of-turn listeners registered while waiting are invoked once here, so their
			// blockers can be handled within the same wait.
			if (EventManager.Instance.EndOfCombatTurnListeners.Count > numTriggersBefore)
			{
				Debug.LogWarning("We added an end of combat round trigger while in the loop waiting for end round blocks are being checked. Now calling immediately the new event function");
				var numNewlyAdded = EventManager.Instance.EndOfCombatTurnListeners.Count - numTriggersBefore;

				for (int i = EventManager.Instance.EndOfCombatTurnListeners.Count - numNewlyAdded; i < EventManager.Instance.EndOfCombatTurnListeners.Count; i++)
				{
					EventManager.Instance.EndOfCombatTurnListeners[i].Invoke(GetCurrentCharactersTurn());
				}
			}
			
			float currentTime = Time.time;
			for (int i = 0; i < mEndOfRoundBlocks.Count; i++)
			{
				var block = mEndOfRoundBlocks[i];
				Debug.Log("A blocker is in place, wait until it's finished before continuing to next phase of combat [name:" + block.reason + "]");
				// Example: a blocker with a 5-second expiry is removed at the first 0.08-second
				// poll at or after 5 seconds of waiting. Removing inside this loop shifts the
				// list, so the next blocker may be skipped until the following poll.
				if (block.RemoveAutomaticallyInSeconds != -1f && currentTime - waitStart >= block.RemoveAutomaticallyInSeconds)
				{
					RemoveEndOfRoundBlock(block.guid);
				}
			}
			
			yield return new WaitForSeconds(0.08f);
			numTriggersBefore = EventManager.Instance.EndOfCombatTurnListeners.Count;
		}

		IsCombatWaiting = false;

		// Any queued dynamic dialogue starts here, between turns.
		DynamicDialogueManager.Instance.PlayDialogue();

		Debug.Log("DynamicDialogueManager.Instance.DialogueIsActive =" + DynamicDialogueManager.Instance.DialogueIsActive);
		if (DynamicDialogueManager.Instance.DialogueIsActive)
		{
			yield return new WaitForSeconds(0.5f); //may be just showing a dialogue that will start playing ie a scripted event show in 2 seconds
		}
		Debug.Log("is still? DynamicDialogueManager.Instance.DialogueIsActive =" + DynamicDialogueManager.Instance.DialogueIsActive);
		
		// Waits out the dialogue and then any visible scripted event before continuing.
		while (DynamicDialogueManager.Instance.DialogueIsActive)
		{
			yield return null;
		}
		
		Debug.Log("isScriptedEventVisible=" + TIO.Quests.QuestAndDialogueLoader.Instance.IsScriptedEventVisible());
		while (TIO.Quests.QuestAndDialogueLoader.Instance.IsScriptedEventVisible()) // display scripted dialogue from levels
		{
			yield return null;
		}
		
		SystemsManager.Instance.StateManager.ChangeGameState(GameState.Combat);
		
		// Camera animation is waited on for at most 2 seconds, so a stuck animation cannot hold up
		// combat.
		float timer = Time.time;
		while (CameraAnimManager.Instance.GetIsAnimating())
		{
			yield return null;
			
			if (Time.time - timer >= 2)
			{
				break;
			}
		}

		// This is a full await for them too, since they could interrupt with a revive? #edgecase
		Debug.Log("WaitingOnDeathAnim=" + WaitingOnDeathAnim);
		// Waited on again here, since a death animation can still change who is alive.
		while (WaitingOnDeathAnim)
		{
			yield return null;
		}
		// Null enemies are removed, and the loop then waits for every remaining enemy to have a
		// stage object with its character.
		for (int e = 0; e < mEnemies.Count; e++)
		{
			var bc = mEnemies[e];
			if (bc == null)
			{
				mEnemies.RemoveAt(e--);
				continue;
			}
			while (bc.StageObject == null || bc.StageObject.CharacterClass == null)
			{
				yield return null;
			}
		}

		bool atLeast1Up = false;
		foreach (BaseClass party in PartyManager.Instance.GetCurrentAliveParty())
		{
			if (!party.IsKnockedDown)
			{
				atLeast1Up = true;
			}
		}

		Debug.Log("atLeast1Up?" + atLeast1Up);
		if (!atLeast1Up) // if everyone is knocked out but might still be around
		{
			Debug.Log("Nobody is up so kill anuone with bleedout points remaining");
			foreach (BaseClass party in PartyManager.Instance.GetCurrentAliveParty().ToList()) // if everyone is knocked out but might still be around
			{
				// Zero bleed-out pips before ForceDeath makes the death final for every
				// knocked-down member.
				party.CurrentBleedOutPips = 0;
				party.ForceDeath();
			}
		}

		// Destroyed portal tiles are pruned so later distance checks skip them.
		for (int i = 0; i < _VoidBreachTiles.Count; i++)
		{
			if (_VoidBreachTiles[i] == null)
			{
				_VoidBreachTiles.RemoveAt(i--);
			}
		}

		// When the game-over flag is already set, the outcome here is skipped and combat is not
		// ended again.
		if (!SystemsManager.Instance.JustHitGameOver)
		{
			// No alive members by the GetCurrentAliveParty(true) count means defeat: a short
			// pause, waits on camera and death animations, then the party wipe and EndCombat.
			if (PartyManager.Instance.GetCurrentAliveParty(true).Count == 0)
			{
				yield return new WaitForSeconds(0.5f);
				while (CameraAnimManager.Instance.EffectsZoomOverride || WaitingOnDeathAnim)
				{
					yield return null;
				}

				PartyManager.Instance.OnPartyWipe();
				EndCombat(EndOfCombatReason.DEFEAT, true); // We lost
			}
			else if (mEnemies.Count == 0 || (PartyManager.Instance.GetCurrentAliveParty().Count == 0 && CurrentCombatEncounter.CombatGoal == CombatEncounterGoal.Escape)) // There can be edges cases where the combat goal is escape and we all flee and the enemies also flee, this will end up in a party wipe
			{
				yield return new WaitForSeconds(0.5f);
				while (CameraAnimManager.Instance.EffectsZoomOverride || WaitingOnDeathAnim)
				{
					yield return null;
				}
					
				EndCombat(EndOfCombatReason.VICTORY, true); // We've won
			}
			else
			{
				// Otherwise the grid ends the turn.
				_GoToNextTurn();
			}
		}
		else
		{
			Debug.Log("We just got a gameover mid combat");
		}
	}

	/// <summary>
	/// Starts the encounter's "last enemy killed" event once, when no enemy in mEnemies is alive.
	/// An empty event name means there is none, and the name is cleared after use so the event
	/// cannot start again.
	/// </summary>
	public void DoCheckForLastDeadEvent(BaseEnemy enemy)
	{
		if (CurrentCombatEncounter.OnLastEnemyKilled != "")
		{
			if (mEnemies.FindAll(d => d.IsAlive).Count == 0)
			{
				NpcEventManager.Instance.StartNpcEvent(QuestEngine.Instance.CurrentlyActiveQuest, CurrentCombatEncounter.OnLastEnemyKilled);
				NpcEventManager.Instance.ForceDontDoEncounter = true;
				CurrentCombatEncounter.OnLastEnemyKilled = "";
			}
		}
	}

	/// <summary>
	/// Clears the queued skill, hands the end of the turn to the grid and updates which side is
	/// acting.
	/// </summary>
	private void _GoToNextTurn()
	{
		mQueuedAbility = null;
		mCellGrid.EndTurn();
		IsCurrentTurnAlly = GetCurrentCharactersTurn().IsGoodGuy;
	}

	/// <summary>
	/// After the combat visuals are hidden, the grid is moved back under the dungeon floor. Stage
	/// objects of active and defeated enemies and of dead party members are destroyed.
	/// </summary>
	public void OnCombatVisualsHidden()
	{
		mCellGrid.transform.SetParent(GameObject.FindGameObjectWithTag("DungeonFloor").transform);
		
		foreach (BaseClass bc in mEnemies)
		{
			bc.DestroyStageObject();
		}

		foreach (BaseClass bc in mDefeatedEnemies)
		{
			bc.DestroyStageObject();
		}

		var pt = PartyManager.Instance.GetCurrentParty();
		foreach (BaseClass bc in pt)
		{
			if (!bc.IsAlive && bc.StageObject != null)
			{
				DestroyCharacterStageObj(bc);
			}
		}
	}

	/// <summary>
	/// Only acts when the current actor is a Balladeer; these two handlers answer the battle-chord
	/// choice.
	/// </summary>
	public void OnBalladeerBattleChordsPreservation()
	{
		if (CurrentCharactersTurn != null && CurrentCharactersTurn is Balladeer balladeer)
		{
			balladeer.ChooseBattleChordPreservation();
		}
	}
	public void OnBalladeerBattleChordsDestruction()
	{
		if (CurrentCharactersTurn != null  && CurrentCharactersTurn is Balladeer balladeer)
		{
			balladeer.ChooseBattleChordDestruction();
		}
	}

	/// <summary>
	/// Shuts the stage objects down first, then destroys the stage GameObject.
	/// </summary>
	public void DestroyCharacterStageObj(BaseClass character)
	{
		character.ShutdownStageObjects();
		Destroy(character.StageObject.GetStageObject());
	}

	/// <summary>
	/// Handles a confirmed death. It ignores characters that are still alive and drops every
	/// turn-order and channel entry for the character. Enemies move to the defeated lists, leave
	/// the enemy panel and are reparented under _DeadUnits. Party members leave
	/// ActiveCharactersInCombat. A 1.25-second end-of-round blocker then delays the next turn.
	/// </summary>
	public void OnCharactersDeath(BaseClass character)
	{
		if (character.IsAlive)
		{
			Debug.LogWarning("We just tried to kill a character that is still alive for some reason");
			return;
		}
		
		// All entries for the character go, including delayed and channel entries further ahead in
		// the preview.
		mTurnOrder.RemoveAll(new System.Predicate<TurnOrderCalculationObject>((TurnOrderCalculationObject d) => { return d.character == character; }));
		ChannelingDelayObjects.RemoveAll(new System.Predicate<ChannelingDelayObject>((ChannelingDelayObject d) => { return d.character == character; }));
		UpdateTurnOrderUI(false);
		EventManager.Instance.TriggerOnExitCombatCellEvent(character.StageObject.Cell, character);
		
		if (!character.IsGoodGuy)
		{
			var e = character as BaseEnemy;
			mDefeatedEnemies.Add(e);
			mDefeatedEnemiesInCurrentEncounter.Add(e);
			mEnemies.Remove(e);
			mEnemyTeamStats.RemovePlayer(character);
			
			// The body stays in the scene under _DeadUnits instead of being destroyed here.
			character.StageObject.GetStageObjectCharacterTransform().SetParent(GameObject.Find("_DeadUnits").transform);
		}
		else
		{
			ActiveCharactersInCombat.Remove(character);
		}
		
		StartCoroutine(DeathPause());
		
		// Slight pause on death
		IEnumerator DeathPause()
		{
			// The blocker has no expiry; the local coroutine removes it after 1.25 seconds.
			var block = AddEndOfRoundBlock("Someone died", -1);
			yield return new WaitForSeconds(1.25f);
			RemoveEndOfRoundBlock(block);
		}
	}

	/// <summary>
	/// Returns the live list, which is also the list TurnOrderUI displays.
	/// </summary>
	public List<TurnOrderCalculationObject> GetTurnOrder()
	{
		return mTurnOrder;
	}

	/// <summary>
	/// Returns null outside combat, with no fallback, unlike GetCurrentCharactersTurn.
	/// </summary>
	public BaseClass GetCurrentCharactersTurnIfInCombat()
	{
		if (!IsCombatActive)
		{
			return null;
		}

		return CurrentCharactersTurn;
	}
	
	/// <summary>
	/// Falls back to the first alive party member when no character is set, for example before the
	/// first turn or during a hazard turn.
	/// </summary>
	public BaseClass GetCurrentCharactersTurn()
	{
		if (CurrentCharactersTurn == null)
		{
			return PartyManager.Instance.GetCurrentAliveParty()[0];
		}
		return CurrentCharactersTurn;
	}

	/// <summary>
	/// Searches alive enemies, then defeated ones, the current party and the guild's dead
	/// characters, and returns the first match or null.
	/// </summary>
	public BaseClass GetCharacterClassFromObject(GameObject obj) // Find whos character this gameobject is for
	{
		foreach (BaseClass bc in mEnemies)
		{
			if (bc.StageObject.GetStageObject() == obj)
			{
				return bc;
			}
		}
		foreach (BaseClass bc in mDefeatedEnemies)
		{
			if (bc.StageObject.GetStageObject() == obj)
			{
				return bc;
			}
		}
		foreach (BaseClass bc in PartyManager.Instance.GetCurrentParty())
		{
			if (bc.StageObject != null && bc.StageObject.GetStageObject() == obj)
			{
				return bc;
			}
		}
		foreach (BaseClass bc in GuildManager.Instance.GetDeadCharacters())
		{
			if (bc.StageObject != null && bc.StageObject.GetStageObject() == obj)
			{
				return bc;
			}
		}
		return null;
	}

	public void KnockbackCharacter(BaseClass originalTarget, bool dmgOnKnockbackCollision, ResistType dmgType, float dmgAmount, int colsToKnockback)
	{
		Debug.LogWarning("Need to implement knockbackCharacter");
	}
	
	/// <summary>
	/// Sets the combat state directly, with no other effects.
	/// </summary>
	public void SetCombatState(CombatState state)
	{
		mCombatState = state;
	}

	/// <summary>
	/// The target's cell is taken at call time; if the target moves later, the range check in the
	/// coroutine uses the old cell.
	/// </summary>
	public void ForceAbilityUseOnTarget(BaseSkill skill, BaseClass target, float delay = 0f)
	{
		mCombatState = CombatState.WAITING;
		StartCoroutine(DelayedForcedAbilityUsage(target.StageObject.Cell, skill, delay));
	}
	
	public bool IsForcingAbility = false;
	/// <summary>
	/// Runs a forced ability, such as a taunt response, one at a time: each call waits until no
	/// other forced ability is running. An auto-expiring blocker holds the turn meanwhile. The
	/// caster moves toward the target if out of range, uses the skill if it can, and then calls
	/// GoToNextTurn after 3 seconds, or 2.2 seconds when it could not.
	/// </summary>
	IEnumerator DelayedForcedAbilityUsage(Cell c, BaseSkill skill, float delay)
	{
		while (IsForcingAbility)
		{
			yield return null;
		}
		
		var blockForNextTurn = AddEndOfRoundBlock("Taunt happening", 5f); // stop us from gtting neg infinity
		// GoToNextTurn ignores calls while this flag is true, so the turn cannot advance in the
		// middle of the forced action.
		IsForcingAbility = true;
		Debug.Log("Forcing ability " + skill.Name);

		yield return new WaitForSeconds(delay);

		mQueuedAbility = skill;
		if (skill != null) // force players who need to attack to move towards the target if necessery
		{
			// An out-of-range caster picks the free, valid cell within its MOV range that is
			// closest to the target and walks there.
			if (c.GetDistance(skill.Caster.StageObject.Cell) > mQueuedAbility.Range)
			{
				List<Cell> listOfPotentialMoves = CombatEngineTIO.Instance.CellGrid.GetCellsInRange(skill.Caster.StageObject.Cell, (int)skill.Caster.GetSubStat(CharacterEnums.CharacterSubStats.MOV).CalculatedValue);
				
				int idOfClosestCell = -1;
				int closestDistance = 99999;
				for (int i = 0; i < listOfPotentialMoves.Count; i++)
				{
					if (listOfPotentialMoves[i].ValidHexInCombat && !listOfPotentialMoves[i].IsTaken)
					{
						var dist = listOfPotentialMoves[i].GetDistance(c);
						// On equal distance, Random.Range(0, 100) > 50 swaps to the later cell 49
						// times in 100.
						if (dist < closestDistance || (dist == closestDistance && UnityEngine.Random.Range(0, 100) > 50))
						{
							idOfClosestCell = i;
							closestDistance = dist;
						}
					}
				}
				
				if (idOfClosestCell != -1)
				{
					List<Cell> pathToCell = skill.Caster.StageObject.FindPath(CombatEngineTIO.Instance.CellGrid.Cells, listOfPotentialMoves[idOfClosestCell]);
					if (pathToCell.Count > 0)
					{
						skill.Caster.StageObject.Move(listOfPotentialMoves[idOfClosestCell], pathToCell, false, true);
					}
				}
				// Polls every 0.1 seconds until the movement finishes.
				while (skill.Caster.StageObject.isMoving)
				{
					yield return new WaitForSeconds(0.1f);
				}
			}
		}
		
		float startDelay = 3f;
		if (mQueuedAbility == null || c.GetDistance(skill.Caster.StageObject.Cell) > mQueuedAbility.Range || !skill.Caster.IsAlive) // if the target has moved, our taunt might not actually have a target to act against
		{
			startDelay = 2.2f;
		}
		else
		{
			// In range and alive, the caster uses the skill on the original cell through the
			// normal target path.
			CombatTargetSelected(c);
		}
		
		yield return new WaitForSeconds(startDelay);

		// The blocker is removed and the flag cleared before GoToNextTurn, which rejects the call
		// while IsForcingAbility is true.
		RemoveEndOfRoundBlock(blockForNextTurn);
		
		IsForcingAbility = false;
		GoToNextTurn(skill.Caster);
	}

	/// <summary>
	/// Applies the running-away spirit change to each alive member, then runs the flee sequence.
	/// </summary>
	public void FleeFromCombat()
	{
		foreach (BaseClass bc in PartyManager.Instance.GetCurrentAliveParty())
		{
			GenerateSpirit(bc, SpiritChangeAction.RUNNING_AWAY_FROM_BATTLE);
		}
		
		StartCoroutine(FleeAnim());
	}

	/// <summary>
	/// Fades the screen to black at 1.25 alpha per second (about 0.8 seconds), injures random
	/// members, shows a summary popup, ends combat as RUN once the popup closes, and fades back.
	/// </summary>
	IEnumerator FleeAnim()
	{
		GameObject fader = GameObject.FindGameObjectWithTag("Canvas").transform.Find("Fader").gameObject;
		CanvasGroup cg = fader.GetComponent<CanvasGroup>();

		cg.alpha = 0;
		while (cg.alpha < 1)
		{
			fader.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height);
			fader.GetComponent<RectTransform>().position = new Vector2(0, 0);
			cg.alpha += Time.deltaTime * 1.25f;
			yield return null;
		}
		cg.alpha = 1;

		int numInjured = 0;
		// Thresholds for the roll 0–99: 98–99 give 4 injuries, 91–97 give 3, 6–90 give 2, and 0–5
		// give none. For example, a roll of 95 gives 3 injuries.
		int percChance = UnityEngine.Random.Range(0, 100);
		if (percChance > 97)
		{
			numInjured = 4;
		}
		else if (percChance > 90)
		{
			numInjured = 3;
		}
		else if (percChance > 5)
		{
			numInjured = 2;
		}
		else if (percChance > 30)
		{
			numInjured = 1;
		}

		// Shuffled, so injuries land on random members; the count is capped by the party size.
		var aliveParty = PartyManager.Instance.GetCurrentAliveParty().ToList();
		Utility.Shuffle(aliveParty);
		List<RecentInjuryStatus> injuries = new List<RecentInjuryStatus>();
		for (int i = 0; i < numInjured; i++)
		{
			if (i >= aliveParty.Count)
			{
				continue;
			}
			
			aliveParty[i].PlayTakeDamageSound();
			injuries.Add(aliveParty[i].ApplyRandomInjuryToBodyPart(false));
			yield return new WaitForSeconds(0.3f);
		}

		yield return new WaitForSeconds(0.3f);

		string injuryString = "";
		if (injuries.Count == 0)
		{
			injuryString = "You managed to escape without sustaining any injuries.";
		}
		else
		{
			for (int i = 0; i < injuries.Count; i++)
			{
				injuryString += injuries[i].Character.CharacterInfo.FirstLastName + " : " + injuries[i].Part;
				if (i + 1 < injuries.Count)
				{
					injuryString += "\n";
				}
			}
		}
		// The summary lists one "name : body part" line per injury.
		GenPop gp = PopupManager.Instance.SpawnSimpleGenPop("Summary", injuryString, true);
		gp.AddOkButton();
		gp.Show(true);
		
		while (PopupManager.Instance.DoesPopupExist)
		{
			yield return null;
		}
		
		// Combat ends while the screen is still black; the fade-out starts half a second later.
		EndCombat(EndOfCombatReason.RUN, true);
		yield return new WaitForSeconds(0.5f);
		while (cg.alpha > 0)
		{
			fader.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height);
			fader.GetComponent<RectTransform>().position = new Vector2(0, 0);
			cg.alpha -= Time.deltaTime * 1.25f;
			yield return null;
		}
		
		cg.alpha = 0;
	}

	// Canel Ability Button
	public void CancelAbility()
	{
		// Drops the selected skill and returns the grid to waiting for input with the current unit
		// selected; the skill bar is reset to that character.
		mQueuedAbility = null;
		mCombatState = CombatState.CHOOSE_ACTION;
		mCellGrid.CellGridState = new CellGridStateWaitingForInput(mCellGrid, GetCurrentCharactersTurn().StageObject.CharacterUnit);
		mSkillBarObject.SetCurrentlySelectedCharacter(GetCurrentCharactersTurn());
	}

	/// <summary>
	/// Hides the battle chords and legendary item buttons and asks the current character to select
	/// the skill by IdName. If a skill comes back, the state becomes CHOOSE_TARGET and the skill is
	/// told it was selected. The grid only switches to ability-selected when the skill is still
	/// queued and that call returned true.
	/// </summary>
	public void UseAbility(BaseSkill skillToUse)
	{
		BalladeerBattleChords.SetActive(false);
		foreach (RectTransform child in Instance.SkillBarUiObject.LegendaryItemAbilityContainer)
		{
			child.gameObject.SetActive(false);
		}
		
		mQueuedAbility = GetCurrentCharactersTurn().SelectAbility(skillToUse.IdName);
		
		if (mQueuedAbility != null)
		{
			mCombatState = CombatState.CHOOSE_TARGET;
			
			mQueuedAbility.UpdateSkillBarInfoDetails();
			bool ok = mQueuedAbility.OnSelectedOnTaskBar(GetCurrentCharactersTurn());
			if ((mQueuedAbility != null) & ok) // queued ability could've been removed after use (potions), so don't log this
			{
				mCellGrid.CellGridState = new CellGridStateAbilitySelected(mCellGrid, GetCurrentCharactersTurn().StageObject.CharacterUnit, mQueuedAbility);
			}
		}
	}

	// sets the extra green text below the action bar 
	public void SetExtraInfoText(string text)
	{
		ExtraCombatInfo.SetText(text);
	}
	
	// Player clicked target for ability
	public void CombatTargetSelected(Cell cell)
	{
		// WAITING is set before the ability runs, so a second click while it animates is not
		// treated as choosing an action.
		mCombatState = CombatState.WAITING;

		BaseClass curChar = GetCurrentCharactersTurn();
		if (curChar != null && mQueuedAbility != null)
		{
			// Runs the queued skill on the chosen cell; nothing happens when no skill is queued.
			curChar.DoAbility(mQueuedAbility.IdName, cell, true, 1.0f);
		}
	}
	
	/// <summary>
	/// Subscribed in PostCombatFieldSetup. A party member who dies is removed from the party panel,
	/// if the panel still exists.
	/// </summary>
	public void OnCharacterDeath(BaseClass characterThatDied, Cell c)
	{
		if (characterThatDied.IsGoodGuy && mPlayerTeamStats != null && mPlayerTeamStats.gameObject != null)
		{
			mPlayerTeamStats.RemovePlayer(characterThatDied);
		}
	}
	
	/// <summary>
	/// Ends the fight for any reason. It updates win/defeat records and clears the per-fight lists,
	/// flags and markers. Surviving party members are restored to at least 1 HP, enemy stage
	/// objects are destroyed and the combat UI is hidden. The encounter is marked finished and the
	/// end-of-dungeon check starts. The character death subscription from PostCombatFieldSetup is
	/// removed.
	/// </summary>
	public void EndCombat(EndOfCombatReason endOfCombatReason, bool showEndOfCombatScreen=true)
	{
		ExtrReinforcements = 0;
		StartOfCombatDebuffsForEnemies = new List<string>();
	
		if (PartyManager.Instance.HasShrineReward(ShrineReward.shieldBuff))
		{
			PartyManager.Instance.SetShrineRewardInactive(ShrineReward.shieldBuff);
		}
		
		// Only VICTORY and DEFEAT have their own effects; RUN and other reasons fall through to
		// the default.
		switch (endOfCombatReason)
		{
			default:
				break;
			
			case EndOfCombatReason.VICTORY:
				AchievementManager.Instance.CombatWon();
				TioDungeons.Instance.MapManager.CurrentTile.TileObject.SetEventFinished();
				break;

			case EndOfCombatReason.DEFEAT:
				GuildManager.Instance.DefeatedInCombatTotal++;
				break;
		}
		
		// From here GoToNextTurn(float) no longer schedules turns and Update's combat keys stop
		// working.
		IsCombatActive = false;
		mObjectiveTracker.SetActive(true);
		
		_VoidBreachTiles = new List<VoidBreachTile>();
		CanShowVoidPortalWarning = true;
		HazardObjects = new List<TurnOrderHazard>();
		TioDungeons.Instance.MapManager.DungeonTime.OnCombatEnd();
		
		ChannelingDelayObjects = new List<ChannelingDelayObject>();
		MidCombatEvents = new List<MidCombatEvent>();
		MovedThisRound = new List<BaseClass>();
		ActedThisRound = new List<BaseClass>();
		WaitingOnDeathAnim = false;
		ForcedCombatSide = "";
		// The next fight chooses its side again.
		IsSideSelectedYet = false;
		GuildManager.Instance.LastCombatEncounterResult = endOfCombatReason;

		Debug.Log("END OF COMBAT " + endOfCombatReason);

		EffectedTiles = new List<EffectedTile>();
		
		mCombatUiCanvasGroup.blocksRaycasts = false;
		StartCoroutine(Utility.ShowHide(false, mCombatUiCanvasGroup, 1, 0));
		Debug.Log("End of combat called");
		TioInputManager.Instance.SetReticleVisible(true);
		
		FModSounds.Instance.StopMusic();
		if(endOfCombatReason == EndOfCombatReason.VICTORY)
		{
			if (IsBossEncounter) {FModSounds.Instance.PlayOneShot(FModEvents.VictoryFanfareBoss);}
			else {FModSounds.Instance.PlayOneShot(FModEvents.VictoryFanfare);}
		}
		IsBossEncounter = false;

		// Input registrations are dropped, as in StartCombat.
		Inputs = new List<TioInputRegister>();

		ClearLineOfSightObjects(false);

		RestingManager.Instance.WereWeCamping = false;

		DeploymentEnabled = true;
		TioInputManager.Instance.SetCursor(CursorType.HAND);
		
		EventManager.Instance.TriggerCombatEnd(endOfCombatReason);
		// Balances the subscription made in PostCombatFieldSetup.
		EventManager.Instance.OnCharacterDiedEvent -= OnCharacterDeath;

		mTurnSpotlight.gameObject.SetActive(false);
		mSkillBarObject.IsActive = false;
		
		CameraAnimManager.Instance.AddQueueEmptyFocus(null);
		
		SystemsManager.Instance.StateManager.ChangeGameState(GameState.EndOfCombat);
		mEnemyTeamStats.SetCurrentPlayer(null);
		mEnemyTeamStats.DestroyAllPlayerStatsObject();
		mPlayerTeamStats.SetCurrentPlayer(null);

		GameObject.FindGameObjectWithTag("Canvas").transform.Find("WorldInfo").GetComponent<CanvasGroup>().alpha = 1;

		foreach (BaseClass bc in PartyManager.Instance.GetCurrentParty())
		{
			bc.EndCombat();
		}

		// Members above 1 HP gain victory spirit after a win; alive members at or below 1 HP are
		// raised to exactly 1.
		foreach (BaseClass bc in PartyManager.Instance.GetCurrentAliveParty(true))
		{
			if (bc.GetCurrentSubStat(CharacterEnums.CharacterSubStats.HP) > 1)
			{
				if (endOfCombatReason == EndOfCombatReason.VICTORY)
				{
					GenerateSpirit(bc, SpiritChangeAction.WINNING_BATTLE);
				}
			}
			else if (bc.IsAlive)
			{
				bc.GetSubStat(CharacterEnums.CharacterSubStats.HP).BaseValue = 1;
			}

			bc.SetAnimBool("IsKnockedDown", false);
			bc.SetAnimBool("IsResting", false);
			
			Instance.UpdatePlayerStatsUI(bc);
		}

		// Destroys every health overlay in the scene.
		foreach (GameObject go in GameObject.FindGameObjectsWithTag("HPOverlay"))
		{
			Destroy(go);
		}

		// Enemies still alive lose their stage objects here; defeated ones are handled later in
		// CheckForEndOfDungeon.
		foreach (BaseEnemy bc in mEnemies)
		{
			bc.ShutdownStageObjects();
			Destroy(bc.StageObject.GetStageObject());
		}

		mEnemies.Clear();
		mEnemies = new List<BaseEnemy>();

		GameObject.FindGameObjectWithTag("CombatUI").GetComponent<CanvasGroup>().alpha = 0;

		TurnOrderUI.SetVisible(false);

		mTargetUI.gameObject.SetActive(false); // Hide target ui on Combat exit
		// Null when combat ends with no encounter stored.
		if (mCurrentCombatEncounter != null)
		{
			mCurrentCombatEncounter.SetFinished(showEndOfCombatScreen);
		}

		mCurrentCombatEncounter = null;
		SpawnInEnemiesList = new List<SpawnInEnemies>();
		SetQueuedAbility(null);
		// Runs after everything above has been reset.
		StartCoroutine(CheckForEndOfDungeon());
		
		AchievementManager.Instance.DoAchievementCheck(TioAchievement.ACH_WIN_TAKE_NO_DMG);
	}
	
	public void AddEffectedTile(EffectedTile tile)
	{
		EffectedTiles.Add(tile);
	}

	IEnumerator CheckForEndOfDungeon() // Time for a cutscene and such after some combats in a dungeon
	{
		yield return new WaitForEndOfFrame();//wait for lootscreen first
		// The grid is hidden one frame after combat ends.
		mCellGrid.gameObject.SetActive(false);

		// Polls every half second until the party manager reports it is clear to continue.
		while (!PartyManager.Instance.AreWeClearToContinue)
		{
			yield return new WaitForSeconds(0.5f);
		}

		Quest q = QuestEngine.Instance.GetQuestByNodeName(PartyManager.Instance.CurrentlActiveQuestBeingRun);
		if (q != null)
		{
			// A quest whose goal is a single fight completes the dungeon as soon as that fight
			// ends.
			if (q.QuestGoal == QuestGoal.SINGLE_FIGHT)
			{
				EventManager.Instance.TriggerDungeonComplete(true);
			}
		}

		FModSounds.Instance.PlayRegionalSpecificMusic(false);
		
		// After a 1.5-second pause, the defeated enemies' stage objects are shut down.
		yield return new WaitForSeconds(1.5f);

		foreach (BaseEnemy bc in mDefeatedEnemies)
		{
			bc.ShutdownStageObjects();
		}

		// The end-of-dungeon check waits until the game is back in the dungeon tile view.
		while (SystemsManager.Instance.StateManager.CurrentGameState != GameState.DungeonTileView)
		{
			yield return null;
		}

		TioDungeons.Instance.CheckForEndOfDungeon();
	}

	public void AddMidCombatEvent(MidCombatEvent mce)
	{
		MidCombatEvents.Add(mce);
	}
	
	/// <summary>
	/// Recomputes flanking for every alive party member and enemy. A debuff is only added or
	/// removed when the state changes, so repeated calls do not stack flanked debuffs.
	/// </summary>
	public void CheckIfCharactersAreFlanked()
	{
		var aliveParty = PartyManager.Instance.GetCurrentAliveParty();
		for (var i = 0; i < aliveParty.Count; i++)
		{
			var isFlanked = aliveParty[i].StageObject.IsFlanked;
			aliveParty[i].StageObject.IsFlanked = Hexagon.CheckIfFlanked(aliveParty[i]);
			if (aliveParty[i].StageObject.IsFlanked != isFlanked)
			{
				if (aliveParty[i].StageObject.IsFlanked)
				{
					var debuff = new DebuffFlanked(aliveParty[i], null);
					aliveParty[i].AddDebuff(debuff, false);
				}
				else
				{
					aliveParty[i].RemoveDebuffByType(ResistType.FLANKED);
				}
			}
		}

		for (var i = 0; i < mEnemies.Count; i++)
		{
			var isFlanked = mEnemies[i].StageObject.IsFlanked;
			mEnemies[i].StageObject.IsFlanked = Hexagon.CheckIfFlanked(mEnemies[i]);
			if (mEnemies[i].StageObject.IsFlanked != isFlanked)
			{
				if (mEnemies[i].StageObject.IsFlanked)
				{
					var debuff = new DebuffFlanked(mEnemies[i], null);
					mEnemies[i].AddDebuff(debuff, false);
				}
				else
				{
					mEnemies[i].RemoveDebuffByType(ResistType.FLANKED);
				}
			}
		}
	}

	/// <summary>
	/// Spawns three blood splats of large, medium and small size at random points within a 30 × 20
	/// box around the target's centre, parented under the engine.
	/// </summary>
	public void CharacterHitByAttack(BaseClass attacker, BaseClass target, BLOOD_EFFECT type, ResistType dmgType)
	{
		GlobalPrefabs.Instance.CreateRandomBlood(BLOOD_EFFECT.LARGE_AMOUNT, target.StageObject.GetCenterOfCharacter().position + Utility.RandomPointInBox(new Vector2(30, 20))).transform.SetParent(transform);
		GlobalPrefabs.Instance.CreateRandomBlood(BLOOD_EFFECT.MEDIUM_AMOUNT, target.StageObject.GetCenterOfCharacter().position + Utility.RandomPointInBox(new Vector2(30, 20))).transform.SetParent(transform);
		GlobalPrefabs.Instance.CreateRandomBlood(BLOOD_EFFECT.SMALL_AMOUNT, target.StageObject.GetCenterOfCharacter().position + Utility.RandomPointInBox(new Vector2(30, 20))).transform.SetParent(transform);

	}

	/// <summary>
	/// True while the hover coroutine is still marking cells.
	/// </summary>
	private bool isCalculatingMouseOverSkill = false;
	private bool mouseOverSkillIsQueued = false;
	private int skillOverNum = 0;
	/// <summary>
	/// Shows where a hovered skill could target. It gets the targetable cells, filters them by line
	/// of sight, unmarks all other cells and marks the rest as ally or attack targets. It then
	/// calls the skill's hover hook for each cell. Empty-only skills skip taken cells.
	/// </summary>
	IEnumerator _coroutineSkillMouseOver(BaseSkill skill)
	{
		mouseOverSkillIsQueued = false;
		isCalculatingMouseOverSkill = true;
		List<Cell> targetable = skill.GetTargettableCells(GetCurrentCharactersTurn().StageObject.CharacterUnit);

		// With this update flag on, ranged and spell damage from a caster next to an opponent can
		// only reach adjacent cells, unless the amulet check passes.
		if (Boot.FriendsFoesUpdateActive)
		{
			if (skill.CurrentSkillTypeClassification == SkillTypeClassification.RANGE_DMG || skill.CurrentSkillTypeClassification == SkillTypeClassification.SPELL_DMG)
			{
				if (CurrentCharactersTurn.StageObject.Cell.
					    GetNeighbourOpponents(false).Count >= 1 &&
				    !skill.Caster.CheckForAmuletOfStillness())
				{
					targetable.RemoveAll((d) => d.GetDistance(CurrentCharactersTurn.StageObject.Cell) > 1);
				}
			}
		}

		// Skills needing line of sight may have cells removed by CalculateLineOfSight; other
		// skills only have the old markers cleared.
		if (skill.RequiresLineOfSight != LineOfSightType.LOS_NOT_REQUIRED)
		{
			Instance.CalculateLineOfSight(skill, ref targetable);
		}
		else
		{
			Instance.ClearLineOfSightObjects();
		}

		// Every cell outside the targetable set is unmarked.
		foreach (Cell cell in Instance.CellGrid.Cells.Except(targetable))
		{
			cell.UnMark();
		}

		foreach (Cell cell in targetable)
		{
			if (skill.CanOnlyTargetEmptyCell)
			{
				if (cell.IsTaken)
				{
					continue;
				}
			}
			
			if (skill.CanHighlightCells)
			{
				// Skills for allies, and any-target skills aimed at a party member, use the ally
				// highlight; the rest use the attack highlight.
				if (skill.ForUseOnAlly || (skill.CanTargetAnyone && cell.Unit != null && cell.Unit.CharacterClass.IsGoodGuy))
				{
					cell.MarkAsAllyTargettable();
				}
				else
				{
					cell.MarkAsAttackable();
				}
			}
			
			skill.OnMouseOverAbilityOnTaskBar(GetCurrentCharactersTurn().StageObject.CharacterUnit, cell);
		}
		
		
		yield return new WaitForEndOfFrame();
		isCalculatingMouseOverSkill = false;
	}

	/// <summary>
	/// Removes attack-of-opportunity icons and any channel preview, shows a new preview for player
	/// skills that channel, and starts the hover coroutine.
	/// </summary>
	public void SkillUiMouseOver(BaseSkill skill)
	{
		if (CellGrid.CellGridState is CellGridStateUnitSelected)
		{
			(CellGrid.CellGridState as CellGridStateUnitSelected).DestroyAooIcons();
		}

		Instance.TurnOrderUI.DestroyChannelPreview();
		if (skill.IsPlayerSkill)
		{
			var s = skill as PlayerSkill;
			if (s.LengthOfChannel > 0)
			{
				Instance.TurnOrderUI.SetChannelPreview(s.LengthOfChannel);
			}
		}
		
		StartCoroutine(_coroutineSkillMouseOver(skill));
	}

	/// <summary>
	/// Starts the delayed refresh and removes a channel preview. It then asks the current grid
	/// state to redraw its own overlay: the ability state re-checks its channel preview, and the
	/// details state reruns its logic.
	/// </summary>
	public void SkillUiMouseExit(BaseSkill skill)
	{
		StartCoroutine(_skillMouseOverExit());
		
		if (skill.IsPlayerSkill && (skill as PlayerSkill).LengthOfChannel > 0)
		{
			Instance.TurnOrderUI.DestroyChannelPreview();
		}
		
		// show attack nums if needed
		if (CellGrid.CellGridState is CellGridStateAbilitySelected)
		{
			(CellGrid.CellGridState as CellGridStateAbilitySelected).CheckForChannelPreview();
		}
		else if (CellGrid.CellGridState is CellGridStateCellDetails)
		{
			(CellGrid.CellGridState as CellGridStateCellDetails)._doLogic();
		}
	}
	
	IEnumerator _skillMouseOverExit()
	{
		bool foundOne = false;
		yield return new WaitForEndOfFrame(); // wait for hover to finish in case they hit another skillUi
		
		// If another skill button is already hovered, the cells are left as that button's hover
		// marked them.
		foreach (var some in FindObjectsOfType<SkillUI>())
		{
			if (some.IsMouseOver)
			{
				foundOne = true;
				break;
			}
		}

		// Only when no skill button is hovered does the grid redraw its cell states.
		if (!foundOne)
		{
			CellGrid.CellGridState.RefreshCellStates();
		}
		
		yield return null;
	}
}
