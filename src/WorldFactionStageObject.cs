/*
 * Makes a faction location on the world map clickable and travelable. A click runs visibility,
 * entry and allowed-destination checks, then either shows an advisor or border message or starts
 * pathfinding. Pathfinding temporarily reparents every other destination (and, for land travel,
 * the sea object) under DisabledNodes, rescans the A* graph and asks the player icon for a path. A
 * one-shot callback on OnPathfindingComplete restores the hierarchy from oldParent, then travels
 * by sea or offers a travel popup. Nearby destinations skip pathfinding and trigger their arrival
 * scene directly. Lights fade in or out through a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Pathfinding;
using Steamworks;
using TIO.Quests;
using TinyTween;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Experimental.Rendering.Universal;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class WorldFactionStageObject : TravelDestinationObj
{
	public bool ShowFlag = true;

	public WorldFactionDetails Data;

	public Text info;

	private WorldMap Map;

	private List<Transform> oldParent = new List<Transform>();

	public GameObject Lights;

	public Sprite GetFactionFlagImage()
	{
		return DynamicDataManager.Instance.HouseFlag[Data.FlagName].Art;
	}

	public void Awake()
	{
		// Cached so the pathfinding callbacks can return _SEA under the map's path node parent.
		Map = WorldInfo.Instance.WorldMap;
	}

	protected override void UpdateTextAndStuff(bool updateNow = false)
	{
		StartCoroutine(UpdateTextOnDelay(updateNow));
	}

	/// <summary>
	/// Polls once per frame until dynamic data has loaded and Data and its Kingdom exist. Hidden
	/// kingdoms never get their text updated.
	/// </summary>
	private IEnumerator UpdateTextOnDelay(bool updateNow = false)
	{
		while (!DynamicDataManager.Instance.FinishedLoading || Data == null || Data.Kingdom == null)
		{
			yield return null;
		}
		if (Data.Kingdom.IsVisible)
		{
			base.UpdateTextAndStuff(updateNow);
		}
	}

	public override void OnPointerClick(PointerEventData eventData)
	{
		// Clicks are ignored until the map is loaded, the kingdom is visible, the faction can be
		// entered and its capital can be travelled to.
		if (!WorldInfo.Instance.WorldMap.WorldMapIsLoaded || !Data.Kingdom.IsVisible || !Data.CanEnter || !Data.Kingdom.Capital.CanTravelTo)
		{
			return;
		}
		// Marks Confirm as used this frame for any button that passes the checks above, not only
		// the left button.
		TioInputManager.Instance.ActionsUsedThisFrame.Add("Confirm");
		if (CanClickToTravelTo && !WorldInfo.Instance.WorldMap.IsTraveling && eventData.button == PointerEventData.InputButton.Left)
		{
			WorldInfo.Instance.WorldMap.EnableDungeonTravelPaths(true);
			if (DestinationAllowedTravelTo())
			{
				// Checks run in order: a closed border while the player is at a border shows an
				// alert, then the Vanguard-before-event advisor message, and only then
				// pathfinding.
				if (BorderWallTravelDestinationObj.AtBorder && !Data.Kingdom.BordersOpen)
				{
					GenPop genPop = PopupManager.Instance.SpawnSimpleGenPop("Alert", "The border to " + Data.Kingdom.Name + " is closed and you are unable to pass.", true);
					genPop.AddOkButton();
					genPop.Show(true);
				}
				else if (UniqueId == "vanguard" && !ScriptedDialogueSceneManager.Instance.HaveWeSeenThisEvent("SE.CampaignVengeanceCityRepEvent"))
				{
					QuestAndDialogueLoader.Instance.ShowAdvisorMessage("Important Message", "", "We should attend to our own affairs before visiting the Vanguard.", "That's a good idea.");
				}
				else
				{
					TryToFindPathToDestination();
				}
				return;
			}
			string message = "";
			// When this destination is not allowed, the message names the first entry of
			// DestinationsAllowedTravel, looked up in lower case.
			if (WorldInfo.Instance.WorldMap.DestinationsAllowedTravel.Count == 1)
			{
				message = "Before we head anywhere else, we should tend to our business in " + RealmSimManager.Instance.GetCityDetails(WorldInfo.Instance.WorldMap.DestinationsAllowedTravel[0].ToLowerInvariant()).CityNameDisplay + " first.";
			}
			else
			{
				message = "Before we head anywhere else, we should tend to our business in " + RealmSimManager.Instance.GetCityDetails(WorldInfo.Instance.WorldMap.DestinationsAllowedTravel[0].ToLowerInvariant()).CityNameDisplay + " first.";
			}
			FModSounds.Instance.PlayOneShot(FModEvents.ClickButton);
			QuestAndDialogueLoader.Instance.ShowAdvisorMessage("Important Message", "", message, "That's a good idea.");
		}
	}

	public void TryToFindPathToDestination()
	{
		TryToFindPathToDestination(true);
	}

	public override void OnPointerEnter(PointerEventData eventData)
	{
		if (Data != null && Data.Kingdom != null && Data.Kingdom.IsVisible && Data.CanEnter)
		{
			base.OnPointerEnter(eventData);
		}
	}

	public override void OnPointerExit(PointerEventData eventData)
	{
		if (Data != null && Data.Kingdom != null && Data.Kingdom.IsVisible && Data.CanEnter)
		{
			base.OnPointerExit(eventData);
		}
	}

	public void TryToFindPathToDestination(bool travelingByLand)
	{
		// Pathfinding runs only when the guild's map position is more than 25 units away. Closer
		// destinations are entered at once. The subscribed callback fires after the path search
		// and unsubscribes itself.
		if (Vector2.Distance(GuildManager.Instance.GuildWorldMapLocation, transform.position) > 25f)
		{
			if (travelingByLand)
			{
				EventManager.Instance.OnPathfindingComplete += ShowPop;
			}
			else
			{
				EventManager.Instance.OnPathfindingComplete += TravelBySeaGo;
			}
			Vector3 position = transform.position;
			TravelDestinationObj[] destinations = Object.FindObjectsOfType<TravelDestinationObj>();
			// This object's own parent is recorded too, so each oldParent index lines up with its
			// position in the destinations array, which the callbacks rely on when restoring.
			oldParent = new List<Transform>();
			Transform disabledNodes = GameObject.Find("DisabledNodes").transform;
			foreach (TravelDestinationObj destination in destinations)
			{
				oldParent.Add(destination.transform.parent);
				if (destination != this)
				{
					destination.transform.SetParent(disabledNodes, true);
				}
			}
			if (travelingByLand)
			{
				// Land travel also moves the _SEA object under DisabledNodes before the scan. Sea
				// travel leaves it in place.
				GameObject.Find("_SEA").transform.SetParent(disabledNodes, true);
			}
			GameObject.Find("TargetPos").transform.position = position;
			// The graph is rescanned after reparenting so the scan sees the changed hierarchy. The
			// search is then started on the player icon.
			GameObject.Find("AStar").GetComponent<AstarPath>().Scan();
			WorldInfo.Instance.PlayerMapIconTransform.GetComponent<AIPath2DWorldMapPlayer>().TrySearchPath();
		}
		else
		{
			AttemptToEnter();
		}
	}

	/// <summary>
	/// Only "vanguard" and "dragatedungeon" trigger a scripted arrival scene. Any other UniqueId
	/// does nothing.
	/// </summary>
	public override void AttemptToEnter()
	{
		string uniqueId = Data.UniqueId;
		if (!(uniqueId == "vanguard"))
		{
			if (!(uniqueId == "dragatedungeon"))
			{
				return;
			}
			ScriptedDialogueSceneManager.Instance.TriggerScriptedScene(ScriptedEventTriggers.ON_DRAGATERUINS_ARRIVAL, false);
		}
		else
		{
			ScriptedDialogueSceneManager.Instance.TriggerScriptedScene(ScriptedEventTriggers.ENTER_VANGUARD, false);
		}
	}

	public void ShowFactionUI()
	{
		GameObject worldMapCanvas = GameObject.FindGameObjectWithTag("WorldMapCanvas");
		if (worldMapCanvas != null)
		{
			worldMapCanvas.GetComponent<WorldMapCanvasUi>().ShowFactionHubScreenUi(Data.UniqueId);
		}
	}

	private void TravelBySeaGo()
	{
		TravelDestinationObj[] destinations = Object.FindObjectsOfType<TravelDestinationObj>();
		// Puts each other destination back under the parent stored at the same index in oldParent.
		for (int i = 0; i < destinations.Length; i++)
		{
			if (destinations[i] != this)
			{
				destinations[i].transform.SetParent(oldParent[i], true);
			}
		}
		GameObject.Find("_SEA").transform.SetParent(Map.PathNodesParent.transform, true);
		// Unsubscribing keeps this a one-shot handler for this travel request.
		EventManager.Instance.OnPathfindingComplete -= TravelBySeaGo;
		RealmSimManager.Instance.TravelToDestination(this);
	}

	private void ShowPop()
	{
		TravelDestinationObj[] destinations = Object.FindObjectsOfType<TravelDestinationObj>();
		for (int i = 0; i < destinations.Length; i++)
		{
			if (destinations[i] != this)
			{
				destinations[i].transform.SetParent(oldParent[i], true);
			}
		}
		GameObject.Find("_SEA").transform.SetParent(Map.PathNodesParent, true);
		EventManager.Instance.OnPathfindingComplete -= ShowPop;
		CityDetails cityDetails = null;
		List<GraphNode> currentNodePath = WorldInfo.Instance.PlayerMapIconTransform.GetComponent<AIPath2DWorldMapPlayer>().CurrentNodePath;
		// Finds the first path node on water that has a game object, then takes the closest city
		// to it. Only whether a city was found is used below.
		for (int j = 0; j < currentNodePath.Count; j++)
		{
			PointNode pathNode = currentNodePath[j] as PointNode;
			if (!(pathNode.gameObject != null))
			{
				continue;
			}
			TravelPathNode travelNode = pathNode.gameObject.GetComponent<TravelPathNode>();
			if (travelNode != null && travelNode.IsNodeOnWater)
			{
				PointNode waterNode = currentNodePath[j] as PointNode;
				cityDetails = RealmSimManager.Instance.GetClosestCity(waterNode.gameObject.transform.position, new List<CityStatus>(), false);
				break;
			}
		}
		bool offerTravel = true;
		// The popup is suppressed only when the path has a water node with a closest city and its
		// last node belongs to another destination. For example, a path that crosses water but
		// ends elsewhere shows nothing, while a path that stays on land always shows the popup.
		if (currentNodePath.Count > 0 && cityDetails != null)
		{
			PointNode lastNode = currentNodePath[currentNodePath.Count - 1] as PointNode;
			if (lastNode.gameObject != null && lastNode.gameObject.GetComponent<TravelDestinationObj>() != this)
			{
				offerTravel = false;
			}
		}
		if (offerTravel)
		{
			RealmSimManager.Instance.SetPlayerMovementSpeed(1f);
			GameObject worldMapCanvas = GameObject.FindGameObjectWithTag("WorldMapCanvas");
			if (worldMapCanvas != null)
			{
				worldMapCanvas.GetComponent<WorldMapCanvasUi>().ShowTravelPop(Data.DisplayName, this);
				return;
			}
			Debug.LogError("Critical error, can't find UI elements");
		}
	}

	public void SetLightsVisible(bool turnOn)
	{
		StartCoroutine(_updateLights(turnOn));
	}

	private IEnumerator _updateLights(bool vis)
	{
		// Exits when there are no Lights or they are already in the requested state. Otherwise it
		// waits a frame before acting.
		if (!(Lights != null) || Lights.gameObject.activeInHierarchy == vis)
		{
			yield break;
		}
		yield return null;
		// Lights for the Dragate kingdom are always switched off, even when on is requested.
		if (vis && Data != null && Data.Kingdom.IdName == "Dragate")
		{
			vis = false;
		}
		Lights.gameObject.SetActive(vis);
		SpriteRenderer sprite = Lights.transform.GetChild(0).GetComponent<SpriteRenderer>();
		// Fades the light intensity and the first child sprite's alpha from 0 to 1 (on) or from 1
		// to 0 (off) over 1.5 seconds with a sine ease-out, advanced by frame time.
		float from = (vis ? 0 : 1);
		float to = (vis ? 1 : 0);
		FloatTween tween = new FloatTween();
		Light2D light = Lights.GetComponent<Light2D>();
		tween.Start(from, to, 1.5f, ScaleFuncs.SineEaseOut);
		light.intensity = from;
		if (sprite != null)
		{
			sprite.color = new Color(1f, 1f, 1f, from);
		}
		while (tween.State == TweenState.Running)
		{
			tween.Update(Time.deltaTime);
			light.intensity = tween.CurrentValue;
			if (sprite != null)
			{
				sprite.color = new Color(1f, 1f, 1f, tween.CurrentValue);
			}
			yield return null;
		}
	}
}
