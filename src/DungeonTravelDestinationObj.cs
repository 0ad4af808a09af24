/*
 * Dungeon marker on the world map. ShowDungeon binds a cached quest, picks marker art for the
 * node's terrain and activates the object. Activation lets the overhead-text coroutine, which
 * waits for a quest, create its label. Clicking an active quest's marker moves every other
 * destination under "DisabledNodes", rescans the A* graph and starts a player path search; the
 * FinishedSearchingPath callback then shows the travel popup and restores the parents recorded at
 * click time. Each frame, Update either places an edge-clamped off-screen pointer for this marker
 * or destroys it.
 */
using System.Collections;
using System.Collections.Generic;
using TIO.Quests;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DungeonTravelDestinationObj : TravelDestinationObj
{
	public bool IsInCity = false;
	public bool IsGeneric = true;
	public string SpecialDungeonId = "";
	public string mQuestNodeName = "";
	/// <summary>
	/// Kingdom id searched by SetClosestCity; when it is blank or unknown it is overwritten with
	/// "Westmire" before searching.
	/// </summary>
	public string Region = "";

	[SerializeField]
	protected SpriteRenderer Art;
	[SerializeField]
	protected SpriteRenderer Marker;
	protected CachedQuest Quest = null;

	public string Location
	{
		get
		{
			return this.gameObject.name;
		}
	}

	public string QuestNodeName
	{
		get
		{
			return this.mQuestNodeName;
		}
		set
		{
			this.mQuestNodeName = value;
		}
	}

	protected string mClosestCity = "";

	/// <summary>
	/// Computed lazily, with "" meaning not yet found. A search that finds no city leaves it "", so
	/// the search runs again on every read.
	/// </summary>
	public string ClosestCity
	{
		get
		{
			if( this.mClosestCity == "" )
			{
				this.SetClosestCity();
			}

			return this.mClosestCity;
		}
	}

	/// <summary>
	/// Scans the kingdom's counties linearly and keeps the nearest one whose stage object still
	/// exists. The 999999 start lets any real distance win; cities 4 and 9 units away keep the one
	/// at 4.
	/// </summary>
	private void SetClosestCity()
	{
		float closest = 999999f;
		CityDetails closestCity = null;
		Kingdom kingdom = RealmSimManager.Instance.GetKingdom( Region );

		if( Region == null || Region == "" || kingdom == null )
		{
			Debug.LogError( "Region not set for Dungeon obj" );
			Region = "Westmire";
			kingdom = RealmSimManager.Instance.GetKingdom(Region);
		}

		foreach( CityDetails city in kingdom.counties )
		{
			if( city != null && city.stageObject != null && city.stageObject.gameObject != null )
			{
				float distance = Vector2.Distance( city.stageObject.transform.position, this.transform.position );

				if( distance < closest )
				{
					closest = distance;
					closestCity = city;
				}
			}

		}

		if( closestCity != null )
		{
			this.mClosestCity = closestCity.UniqueId;
		}
	}

	/// <summary>
	/// Plays an arrival scripted scene if one is triggered; the enter-dungeon flow for
	/// QuestNodeName opens only when no scene runs.
	/// </summary>
	public override void AttemptToEnter()
	{
		if (!ScriptedDialogueSceneManager.Instance.TriggerScriptedScene(ScriptedEventTriggers.ON_QUEST_DESTINATION_ARRIVAL))
		{
			SystemsManager.Instance.StartEnterDungeonScreenFlow( this.QuestNodeName );
		}
	}

	/// <summary>
	/// Opens the enter-dungeon flow directly, with no check for an arrival scene.
	/// </summary>
	public void AttemptToEnterSkipArrivalEvent()
	{
		SystemsManager.Instance.StartEnterDungeonScreenFlow( this.QuestNodeName );
	}

	public override void OnPointerEnter(PointerEventData eventData)
	{
		ShowOverhead(false);
	}

	public override void OnPointerExit(PointerEventData eventData)
	{
		base.OnPointerExit(eventData);
	}

	protected GameObject OffScreenPointer = null;
	/// <summary>
	/// Removes the off-screen pointer and overhead label but leaves the GameObject active.
	/// </summary>
	public void SetAsInactive()
	{
        if(this.OffScreenPointer != null)
        {
            GameObject.Destroy(this.OffScreenPointer);
            this.OffScreenPointer = null;
        }
        DestroyOverheadText();
	}

	public virtual void ShowDungeon(CachedQuest quest)
	{
        if(this.OffScreenPointer != null)
        {
            GameObject.Destroy(this.OffScreenPointer);
            this.OffScreenPointer = null;
        }

		this.Quest = quest;
		this.Name = quest.DungeonLocationName;


		MissionLocationEnum enumLoc = quest.DungeonLocationArtType;

		// A missing terrain or art-type key, an empty list, or a custom id that Find doesn't match
		// all throw here. Each is only logged and leaves the previous sprite; the object is still
		// activated below.
		try
		{
			MissionLocationArt locArt = null;

			if (quest.Quest.DungeonMarkerCustomArt != "")
			{
				locArt = DynamicDataManager.Instance.MissionLocationArtByTerrainType[this.Terrain][MissionLocationEnum.None].Find(m => m.Id == quest.Quest.DungeonMarkerCustomArt);
			}
			else
			{
				List<MissionLocationArt> list = DynamicDataManager.Instance.MissionLocationArtByTerrainType[this.Terrain][enumLoc];
				// Integer Random.Range excludes its upper bound, so any index from 0 to Count-1
				// can be picked.
				locArt = list[UnityEngine.Random.Range(0, list.Count)];
			}

			this.Art.sprite = locArt.Art.Art;
			this.Art.color = Color.white;
		}
		catch (System.Exception)
		{
			Debug.LogError("Tried to load a dungeon location image but couldn't find one. | " + Region + " " + enumLoc);
		}

		// Activating fires OnEnable, which starts UpdateWhenLoaded now that Quest is set.
		base.gameObject.SetActive(true);
	}

	protected override void UpdateTextAndStuff( bool updateNow = false )
	{
		base.UpdateTextAndStuff( updateNow );
	}

	/// <summary>
	/// Unlike the base version there is no half-second delay, and the wait also requires Quest, so
	/// a marker never given a quest never gets a label.
	/// </summary>
	protected override IEnumerator UpdateWhenLoaded(bool updateNow = false)
	{
		while (QuestAndDialogueLoader.IS_FULLY_LOADED == false || DynamicDataManager.Instance.FinishedLoading == false || this.Quest == null)
		{
			yield return null;
		}

		if (mOverheadText == null)
		{
			mOverheadText = ((GameObject)GameObject.Instantiate(
                Loader.Instance.LoadAsset("Prefabs/WorldMap/Misc/MissionOverheadText.prefab"),
                GameObject.FindGameObjectWithTag("UiTop").transform)
			).GetComponent<MissionOverheadText>();
			mOverheadText.ShowFrame(false);
			mOverheadText.GetComponent<MissionOverheadText>().SetQuest(this.Quest);
			// Being the last sibling draws this label above its siblings under UiTop.
			mOverheadText.transform.SetAsLastSibling();
		}

		mOverheadText.SetText(this, this.transform.position);
	}

	public override void OnTriggerEnter2D(Collider2D col)
	{
		if (col.gameObject.tag == "PlayerMapIcon")
		{

		}
	}

	public override void OnPointerClick(PointerEventData eventData)
	{
		if (WorldInfo.Instance.WorldMap.WorldMapIsLoaded && this.CanClickToTravelTo && !WorldInfo.Instance.WorldMap.IsTraveling)
		{
			bool valid = true;

			// A null Quest counts as valid; a bound quest must be ACTIVE.
			if (this.Quest != null)
			{
				if (this.Quest.CurrentQuestState != QuestState.ACTIVE)
				{
					valid = false;
				}
			}

			if (valid == true)
			{
				WorldInfo.Instance.WorldMap.EnableDungeonTravelPaths(true);

				// Subscribed on each accepted click and removed in FinishedSearchingPath, so the
				// handler fires once per search.
				EventManager.Instance.OnPathfindingComplete += this.FinishedSearchingPath;
				TravelDestinationObj[] objs = FindObjectsOfType<TravelDestinationObj>();
				// Records the parent of every node, this one included, so indices line up with the
				// restore loop in FinishedSearchingPath.
				this.oldParent = new List<Transform>();
				Transform otherNodes = GameObject.Find("DisabledNodes").transform;
				for (int i = 0; i < objs.Length; i++)
				{
					this.oldParent.Add(objs[i].transform.parent);
					if (objs[i] != this)
					{
						objs[i].transform.SetParent(otherNodes, true);
					}
				}

				if (this.mOverheadText != null)
				{
					GameObject.Destroy(this.mOverheadText.gameObject);
				}

				Vector3 pos = this.transform.position;
				GameObject.Find("TargetPos").transform.position = pos;
				// The graph is rescanned and the target moved before the player's search starts;
				// Destination is assigned right after the search is requested.
				GameObject.Find("AStar").GetComponent<AstarPath>().Scan();
				WorldInfo.Instance.PlayerMapIconTransform.GetComponent<AIPath2DWorldMapPlayer>().TrySearchPath();
				WorldInfo.Instance.PlayerMapIconTransform.GetComponent<AIPath2DWorldMapPlayer>().Destination = this;
				WorldInfo.Instance.RefreshUiInfo();
		    }
		}
	}

	protected virtual void Update()
	{
		// Screen bounds in world units around the camera centre. The left, top and bottom tests
		// use a 50-unit margin; the right test has none.
		float worldXLeft = CameraAnimManager.Instance.CameraPosition.x - Utility.ScreenWidth / 2f;
		float worldYBot = CameraAnimManager.Instance.CameraPosition.y - Utility.ScreenHeight / 2f;

		bool isOffscreen = false;

		if (this.transform.position.x > worldXLeft + Utility.ScreenWidth)
		{
			isOffscreen = true;
		}
		else if (this.transform.position.x - 50f < worldXLeft)
		{
			isOffscreen = true;
		}
		else if (this.transform.position.y + 50f > worldYBot + Utility.ScreenHeight)
		{
			isOffscreen = true;
		}
		else if (this.transform.position.y - 50f < worldYBot)
		{
			isOffscreen = true;
		}

		if( isOffscreen && CityViewerController.Instance.IsInCity == false)
		{
			// The pointer is created once and kept while off screen. Its two child images get
			// complementary alphas: the glow shows when the quest is missing or
			// complete-but-active, and the other image shows otherwise.
			if (OffScreenPointer == null)
			{
				CachedQuest quest = GuildManager.Instance.GetActiveOrFinishedQuestByNodeName(this.QuestNodeName);
				OffScreenPointer = Instantiate(WorldInfo.Instance.WorldMap.OffscreenIndicatorPrefab, GameObject.Find("Canvas").transform);
                Image glow = OffScreenPointer.transform.GetChild(0).GetComponent<Image>();
				glow.color = new Color(1f, 1f, 1f, quest != null && quest.CurrentQuestState != QuestState.COMPLETE_BUT_STILL_ACTIVE ? 0f : 1f);
				OffScreenPointer.transform.GetChild(1).GetComponent<UnityEngine.UI.Image>().color = new UnityEngine.Color(1, 1, 1, quest == null || quest.CurrentQuestState == QuestState.COMPLETE_BUT_STILL_ACTIVE ? 0 : 1);
			}

			RectTransform canvas = GameObject.FindGameObjectWithTag("UiTop").GetComponentInParent<Canvas>().GetComponent<RectTransform>();
			var screenPos = Utility.GetScreenPosFromWorldPosWithCanvas(this.transform.position, canvas);
			Vector2 canvasPos = screenPos;
			float rotationZ = 0f;

			// Horizontal clamp on the canvas. At x = 20 the pointer is pinned to x = 50 and
			// rotated 270; past width - 110 it is pinned there and rotated 90.
			if (canvasPos.x - 50f < 0f)
			{
				canvasPos.x = 50f;
				rotationZ = 270f;
			}
			else if (canvasPos.x + 110f > Utility.ScreenWidth)
			{
				canvasPos.x = Utility.ScreenWidth - 110;
				rotationZ = 90f;
			}

			// Vertical clamp overrides the rotation. Near the bottom, x under 205 lifts the
			// pointer to y = 120, else 70. Near the top, x beyond Screen.width - 414 drops it to
			// height - 150, else height - 80.
			if (canvasPos.y - 70f < 0f)
			{
				rotationZ = 0f;
				if (canvasPos.x < 205f)
				{
					canvasPos.y = 120f;
				}
				else
				{
					canvasPos.y = 70f;
				}
			}
			else if (canvasPos.y + 70f > Utility.ScreenHeight)
			{
				rotationZ = 180f;
				if (canvasPos.x > Screen.width - (120 + 294))
				{
					canvasPos.y = Utility.ScreenHeight - 150;
				}
				else
				{
					canvasPos.y = Utility.ScreenHeight - 80;
				}
			}

			RectTransform MyRectTransform = OffScreenPointer.GetComponent<RectTransform>();
			MyRectTransform.anchoredPosition = canvasPos;
			var rotation = Quaternion.LookRotation(Vector3.forward);
			rotation *= Quaternion.Euler(0, 0, rotationZ);

			MyRectTransform.localRotation = rotation;
			// Returning here keeps the pointer; the code below removes it once the marker is on
			// screen or the player is in a city.
			return;
		}

		if (this.OffScreenPointer != null)
		{
			GameObject.Destroy(this.OffScreenPointer);
			this.OffScreenPointer = null;
		}
	}

	private List<Transform> oldParent = new List<Transform>();
	private void FinishedSearchingPath()
	{
		// Callback for the search started in OnPointerClick: it unsubscribes itself, shows the
		// travel popup, restores the moved nodes and turns the dungeon travel paths off.
		GameObject.FindGameObjectWithTag("WorldMapCanvas").GetComponent<WorldMapCanvasUi>().ShowDungeonTravelPop(this.Name, this);

		EventManager.Instance.OnPathfindingComplete -= this.FinishedSearchingPath;
		TravelDestinationObj[] objs = FindObjectsOfType<TravelDestinationObj>();
		for (int i = 0; i < objs.Length; i++)
		{
			if (objs[i] != this)
			{
				// Uses the parent saved at the same index, so both FindObjectsOfType calls must
				// return the nodes in the same order.
				objs[i].transform.SetParent(this.oldParent[i], true);
			}
		}
		WorldInfo.Instance.WorldMap.EnableDungeonTravelPaths(false);
	}
}
