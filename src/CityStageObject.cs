/*
 * World-map city marker. A click either enters the city when the company is within 25 units, or
 * starts a path search to it and shows a travel prompt once the path is found. So the search can
 * only end at this city, every other travel destination is reparented under "DisabledNodes" before
 * the A* graph is rescanned. ShowPop puts them back under their old parents.
 * FindPathBetweenTwoCities parks destinations the same way, fills the caller's list with the old
 * parents and hooks the caller's callback. The class also picks the city sprite by status and size
 * and fades its lights.
 */
using System.Collections;
using System.Collections.Generic;
using TinyTween;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Experimental.Rendering.Universal;

public class CityStageObject : TravelDestinationObj
{
	public CityDetails Data;
	public GameObject Lights;
	private List<Transform> oldParent = new List<Transform>();

	public override void OnPointerClick(PointerEventData eventData)
	{
		var map = WorldInfo.Instance.WorldMap;
		// Clicks on a city that cannot be travelled to are ignored before the Confirm action is
		// recorded.
		if (Data == null || !map.WorldMapIsLoaded || !Data.kingdom.IsVisible || !Data.CanTravelTo)
			return;
		// Recorded even if the checks below stop the click.
		TioInputManager.Instance.ActionsUsedThisFrame.Add("Confirm");
		if (!CanClickToTravelTo || map.IsTraveling || eventData.button != PointerEventData.InputButton.Left)
			return;
		if (!DestinationAllowedTravelTo())
		{
			QuestAndDialogueLoaderAdvice();
			return;
		}
		// Within 25 units the company is already there.
		if (Vector2.Distance(GuildManager.Instance.GuildWorldMapLocation, transform.position) <= 25f)
		{
			AttemptToEnter();
			return;
		}
		// ShowPop removes itself when it runs, so one click's handler runs once.
		EventManager.Instance.OnPathfindingComplete += ShowPop;
		oldParent = ParkOtherDestinations(this);
		// The search target moves onto this city, and the graph is rescanned after the parking so
		// the scan sees the new layout.
		GameObject.Find("TargetPos").transform.position = transform.position;
		GameObject.Find("AStar").GetComponent<AstarPath>().Scan();
		WorldInfo.Instance.PlayerMapIconTransform.GetComponent<AIPath2DWorldMapPlayer>().TrySearchPath();
	}

	private void QuestAndDialogueLoaderAdvice()
	{
		var allowed = RealmSimManager.Instance.GetCityDetails(WorldInfo.Instance.WorldMap.DestinationsAllowedTravel[0]);
		var where = allowed != null ? allowed.CityNameDisplay : WorldInfo.Instance.WorldMap.DestinationsAllowedTravel[0];
		TIO.Quests.QuestAndDialogueLoader.Instance.ShowAdvisorMessage("Important Message", "", "Before we head anywhere else, we should tend to our business in " + where + " first.", "That's a good idea.");
	}

	/// <summary>
	/// Moves every other destination under "DisabledNodes" so a path search can only end at keep,
	/// and returns their former parents in FindObjectsOfType order.
	/// </summary>
	private static List<Transform> ParkOtherDestinations(TravelDestinationObj keep)
	{
		var parents = new List<Transform>();
		var disabled = GameObject.Find("DisabledNodes").transform;
		foreach (var obj in FindObjectsOfType<TravelDestinationObj>())
		{
			parents.Add(obj.transform.parent);
			if (obj != keep)
				obj.transform.SetParent(disabled, true);
		}
		return parents;
	}

	private static void RestoreDestinations(TravelDestinationObj keep, List<Transform> parents)
	{
		// Pairs parents with objects by index, so it relies on FindObjectsOfType listing
		// destinations in the same order as when they were parked. Extra entries on either side
		// are ignored, and keep, never moved, is skipped.
		var objs = FindObjectsOfType<TravelDestinationObj>();
		for (var i = 0; i < objs.Length && i < parents.Count; i++)
			if (objs[i] != keep)
				objs[i].transform.SetParent(parents[i], true);
	}

	private void ShowPop()
	{
		EventManager.Instance.OnPathfindingComplete -= ShowPop;
		RestoreDestinations(this, oldParent);
		RealmSimManager.Instance.SetPlayerMovementSpeed(1f);
		var canvas = GameObject.FindGameObjectWithTag("WorldMapCanvas");
		if (canvas != null)
			canvas.GetComponent<WorldMapCanvasUi>().ShowTravelPop(Data.CityNameDisplay, this);
	}

	public override void AttemptToEnter()
	{
		var canvas = GameObject.FindGameObjectWithTag("WorldMapCanvas");
		if (canvas != null)
			canvas.GetComponent<WorldMapCanvasUi>().ShowTownHubScreenUi(UniqueId);
	}

	public static void FindPathBetweenTwoCities(CityStageObject start, CityStageObject end, EventManager.PathfindingComplete onFound, List<Transform> oldParents)
	{
		oldParents.Clear();
		// The list is cleared, then refilled with every destination's former parent; end stays in
		// place.
		oldParents.AddRange(ParkOtherDestinations(end));
		EventManager.Instance.OnPathfindingComplete += onFound;
		var marker = RealmSimManager.Instance.InvisibleDistanceMarker;
		// The distance marker, not the player icon, runs this search, starting from start's
		// position.
		marker.transform.position = start.transform.position;
		GameObject.Find("TargetPos").transform.position = end.transform.position;
		GameObject.Find("AStar").GetComponent<AstarPath>().Scan();
		marker.TrySearchPath();
	}

	public void UpdateCityArt()
	{
		var sprite = GetComponent<SpriteRenderer>();
		if (Data == null || sprite == null) return;
		// The key is "cityDestroyed" for a destroyed city, otherwise "city" followed by Data.Size
		// as text. With no art under the key the sprite stays as it is.
		var key = Data.Status == CityStatus.DESTROYED ? "cityDestroyed" : "city" + Data.Size;
		if (DynamicDataManager.Instance.CityArt.TryGetValue(key, out var art))
			sprite.sprite = art.Art;
	}

	public void OnRulingHouseUpdated()
	{
		RefreshOverheadTextAndGraphics();
	}

	public void SetVoidBreachCountdownText(bool visible, string text, int strength)
	{
		// Does nothing until the overhead text exists.
		if (mOverheadText != null)
			mOverheadText.SetVoidBreachCountdownText(visible, text, strength);
	}

	public bool IsOverheadVisible()
	{
		return mOverheadText != null && mOverheadText.gameObject.activeInHierarchy;
	}

	public void SetLightsVisible(bool turnOn)
	{
		// Only starts a fade when the requested state differs from the lights' current active
		// flag.
		if (Lights != null && Lights.activeSelf != turnOn)
			StartCoroutine(_fadeLights(turnOn));
	}

	private IEnumerator _fadeLights(bool vis)
	{
		// Activated first so a fade-in is visible. The object is switched on and off even without
		// a Light2D.
		Lights.SetActive(true);
		var light = Lights.GetComponent<Light2D>();
		var tween = new FloatTween();
		// Intensity runs 0 to 1 when showing, or 1 to 0 when hiding, over 1.5 seconds with sine
		// ease-out.
		tween.Start(vis ? 0f : 1f, vis ? 1f : 0f, 1.5f, ScaleFuncs.SineEaseOut);
		while (tween.State == TweenState.Running)
		{
			tween.Update(Time.deltaTime);
			if (light != null)
				light.intensity = tween.CurrentValue;
			yield return null;
		}
		// When hiding, the lights stay active until the fade ends, so activeSelf reads true
		// throughout it.
		Lights.SetActive(vis);
	}
}
