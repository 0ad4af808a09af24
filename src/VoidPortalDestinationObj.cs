/*
 * Void portal marker that reuses the dungeon marker with no off-screen pointer, its own overhead
 * label, a click guard for restricted travel and an entry step that only triggers a scripted
 * scene. Its city, difficulty, scripted event id and active flag round-trip through ES2. SaveData
 * writes them, PrepareDataDuringLoad reads them back in the same order into a
 * VoidPortalDestinationLoadData, and LoadData applies that holder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TIO.Quests;
using UnityEngine;
using UnityEngine.EventSystems;

public class VoidPortalDestinationObj : DungeonTravelDestinationObj
{
	public int Difficulty;
	public string CityName;
	public string ScriptedEvent = "";

	/// <summary>
	/// Left empty so portals never create the off-screen pointer that the dungeon marker manages.
	/// </summary>
	protected override void Update()
	{
	}

	protected override IEnumerator UpdateWhenLoaded(bool updateNow = false)
	{
		while (QuestAndDialogueLoader.IS_FULLY_LOADED == false || DynamicDataManager.Instance.FinishedLoading == false)
		{
			yield return null;
		}

		if (!updateNow)
		{
			yield return new WaitForSeconds(0.5f);
		}
		
		if (mOverheadText == null)
		{
			GameObject uiTop = GameObject.FindGameObjectWithTag("UiTop");
			// When no UiTop object exists, no label is made now; a later refresh can create it.
			if (uiTop != null)
			{
				mOverheadText = ((GameObject)GameObject.Instantiate(
                    Loader.Instance.LoadAsset("Prefabs/WorldMap/Misc/VoidBreachOverheadText.prefab"),
					uiTop.transform)
				).GetComponent<VoidBreachOverheadText>();
				mOverheadText.GetComponent<VoidBreachOverheadText>().SetText(this, this.transform.position);
				mOverheadText.transform.SetAsLastSibling();
				mOverheadText.ShowFrame(false);
			}
		}

		if (mOverheadText != null)
		{
			mOverheadText.SetText(this, this.transform.position);
		}
	}

	public override void OnPointerClick(PointerEventData eventData)
	{
		if (WorldInfo.Instance.WorldMap.WorldMapIsLoaded == false)
		{
			return;
		}
		if (WorldInfo.Instance.WorldMap._animatingScourgeAttackCamera)
		{
			return;
		}
		// Recorded once the map is loaded and no scourge camera animation is running, even if the
		// click is later rejected.
		TioInputManager.Instance.ActionsUsedThisFrame.Add("Confirm");
		if (this.CanClickToTravelTo)
		{
			if (!WorldInfo.Instance.WorldMap.IsTraveling)
			{
				// Only left-button clicks start travel.
				if (eventData.button != PointerEventData.InputButton.Left)
				{
					return;
				}
				if (!DestinationAllowedTravelTo())
				{
					string str = "";
					// Both branches name the first allowed destination, looked up in lower case.
					if (WorldInfo.Instance.WorldMap.DestinationsAllowedTravel.Count == 1)
					{
						str = string.Concat(new string[]
						{
							"Before we head anywhere else, we should tend to our business in ",
							RealmSimManager.Instance.GetCityDetails(WorldInfo.Instance.WorldMap.DestinationsAllowedTravel[0].ToLowerInvariant()).CityNameDisplay,
							" first."
						});
					}
					else
					{
						str = string.Concat(new string[]
						{
							"Before we head anywhere else, we should tend to our business in ",
							RealmSimManager.Instance.GetCityDetails(WorldInfo.Instance.WorldMap.DestinationsAllowedTravel[0].ToLowerInvariant()).CityNameDisplay,
							" first."
						});
					}
            FModSounds.Instance.PlayOneShot(FModEvents.ClickButton);

					QuestAndDialogueLoader.Instance.ShowAdvisorMessage(
						"Important Message",
						"",
						str,
						"That's a good idea."
					);
					return;
				}
				// Continues to the dungeon marker's click handling, which requires an active quest
				// or none at all.
				base.OnPointerClick(eventData);
			}
		}
	}

	public override void AttemptToEnter()
	{
		// Records the triggered scene's event id when a scene panel is showing; this method never
		// opens a dungeon flow.
		bool scriptFound = ScriptedDialogueSceneManager.Instance.TriggerScriptedScene(ScriptedEventTriggers.VOID_PORTAL);
		if (scriptFound)
		{
			var scriptedSceneUi = QuestAndDialogueLoader.Instance.GetCurrentScriptedSceneUiPanel();
			if (scriptedSceneUi != null)
			{
				ScriptedEvent = scriptedSceneUi.ScriptedEventObject.EventNameId;
			}
		}
    }

    /// <summary>
    /// Field order must match PrepareDataDuringLoad: city, difficulty, event id, active flag.
    /// </summary>
    public void SaveData(ES2Writer writer)
    {
	    writer.Write(this.CityName);
	    writer.Write(this.Difficulty);
	    writer.Write(this.ScriptedEvent);
	    writer.Write(this.gameObject.activeSelf);
    }

    public void LoadData(VoidPortalDestinationLoadData data)
    {
	    this.CityName = data.cityName;
	    this.Difficulty = data.difficulty;
	    this.ScriptedEvent = data.scriptedEvent;
	    this.gameObject.SetActive(data.visible);
    }

    /// <summary>
    /// Reads the four values in the order SaveData wrote them. The caller applies them later
    /// through LoadData.
    /// </summary>
    public static VoidPortalDestinationLoadData PrepareDataDuringLoad(ES2Reader reader)
    {
	    return new VoidPortalDestinationLoadData()
	    {
		    cityName = reader.Read<string>(),
		    difficulty = reader.Read<int>(),
		    scriptedEvent = reader.Read<string>(),
		    visible = reader.Read<bool>()
        };
    }
}

/// <summary>
/// Plain holder that carries one portal's saved values from PrepareDataDuringLoad to LoadData.
/// </summary>
public class VoidPortalDestinationLoadData
{
    public string cityName;
	public bool visible;
	public string scriptedEvent;
	public int difficulty;
}
