/*
 * Dungeon marker for dynamically placed nodes that play a named scripted event on arrival instead
 * of entering a dungeon. A node is either bound to a quest through ShowDungeon or labelled through
 * ShowEvent; both activate it and move it to z = -2. While enabled it listens for day changes and
 * destroys itself once past ExpirationDate. DestroyNode can mark the node's quest
 * complete-but-still-active when no other dynamic node refers to that quest.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TIO.Quests;
using UnityEngine;
using UnityEngine.UI;

public class DynamicTravelDestinationObj : DungeonTravelDestinationObj
{
	 public string EventToPlayOnArrival = "";
	 public bool DestroyOnArrival = true;
	 public string Id = "";
	 public string MetaData = "";
     /// <summary>
     /// Day index after which the node is removed; -1 means it never expires.
     /// </summary>
     public int ExpirationDate = -1;
     public string CustomArt = "";

    public override void AttemptToEnter()
    {
	    // The quest is looked up by node name, and the event is played with that quest even when
	    // the lookup returns null.
	    CachedQuest quest = GuildManager.Instance.GetActiveQuestByNodeName(QuestNodeName);
	    ScriptedDialogueSceneManager.Instance.ShowScriptedEvent(EventToPlayOnArrival, quest);

        PartyManager.Instance.DynamicTravelDestNodeId = Id;
        // The coroutine checks the game state immediately, so the event must already have switched
        // to ScriptedEvent or the node is destroyed at once.
        StartCoroutine(this._destroyOnEventOver());

    }

	public override void OnEnable()
	{
		base.OnEnable();
		// Paired with the unsubscribe in OnDisable so a disabled node stops reacting to days.
		EventManager.Instance.OnNewDayPassed += Instance_OnNewDayPassed;
	}

	void Instance_OnNewDayPassed()
	{
		// Strictly greater: with ExpirationDate 10 the node survives day 10 and is destroyed on
		// day 11.
		if(ExpirationDate != -1 && WorldInfo.Instance.CurrentDaySinceStartOfTime > ExpirationDate)
		{
			DestroyNode();
		}
	}

	private IEnumerator _destroyOnEventOver()
    {
        while(SystemsManager.Instance.StateManager.CurrentGameState == GameState.ScriptedEvent)
        {
            yield return null;
        }

        if(this.DestroyOnArrival)
        {
            this.DestroyNode();
        }
    }

    public void DestroyNode()
    {
        // Removed before the search below, so this node never counts as another holder of its own
        // quest.
        WorldInfo.Instance.WorldMap.DynamicTravelDestinationNodes.Remove( this );
		// Only nodes whose MetaData contains this marker can complete their quest when destroyed.
		if(this.MetaData.Contains("IfNoQuestNodesMarkComplete"))
		{
			bool foundNewQuestNode = false;
			foreach(DynamicTravelDestinationObj obj in WorldInfo.Instance.WorldMap.DynamicTravelDestinationNodes)
			{
				if(obj.Quest == Quest)
				{
					foundNewQuestNode = true;
					break;
				}
			}
			if(!foundNewQuestNode)
			{
				// No remaining dynamic node holds this quest, so it moves to
				// COMPLETE_BUT_STILL_ACTIVE.
				QuestEngine.Instance.UpdateQuestState(Quest, QuestState.COMPLETE_BUT_STILL_ACTIVE);

			}
		}
        Destroy( this.gameObject );
    }

	protected override void OnDisable()
	{
		EventManager.Instance.OnNewDayPassed  -= Instance_OnNewDayPassed;
		DestroyOverheadText();
		base.OnDisable();
	}

	protected override IEnumerator UpdateWhenLoaded(bool updateNow = false)
	{
		// Waits for loading plus either a bound Quest or an expiry date; a node with neither waits
		// indefinitely.
		while (QuestAndDialogueLoader.IS_FULLY_LOADED == false || DynamicDataManager.Instance.FinishedLoading == false || (this.Quest == null && ExpirationDate == -1))
		{
			yield return null;
		}

		if (mOverheadText == null)
		{
			// A label is created only with a quest or a non-empty Name, and falls back to "Point
			// of interest" when Name is empty.
			if (this.Quest != null || this.Name != "")
			{
				mOverheadText = ((GameObject)GameObject.Instantiate(
                    Loader.Instance.LoadAsset("Prefabs/WorldMap/Misc/DynamicDestinationOverheadText.prefab"),
                    GameObject.FindGameObjectWithTag("UiTop").transform)
				).GetComponent<DynamicDestinationOverheaderText>();
				mOverheadText.ShowFrame(false);
				mOverheadText.GetComponent<DynamicDestinationOverheaderText>().SetLabel(this.Name != "" ? this.Name : "Point of interest", this);
				mOverheadText.transform.SetAsLastSibling();
			}
		}

		if (mOverheadText != null)
		{
			mOverheadText.SetText(this, this.transform.position);
		}
	}

	/// <summary>
	/// Binds a label without a quest. Art comes from the None category unless a custom id is given,
	/// and lookup failures are only logged.
	/// </summary>
	public void ShowEvent(string label, string customMarkerArt)
	{
		this.Name = label;
		this.CustomArt = customMarkerArt;
		MissionLocationEnum enumLoc = MissionLocationEnum.None;

		try
		{
			MissionLocationArt locArt = null;

			if (customMarkerArt != "")
			{
				locArt = DynamicDataManager.Instance.MissionLocationArtByTerrainType[this.Terrain][MissionLocationEnum.None].Find(m => m.Id == customMarkerArt);
			}
			else
			{
				List<MissionLocationArt> list = DynamicDataManager.Instance.MissionLocationArtByTerrainType[this.Terrain][enumLoc];
				locArt = list[UnityEngine.Random.Range(0, list.Count)];
			}

			this.Art.sprite = locArt.Art.Art;
		}
		catch (System.Exception)
		{
			Debug.LogError("Tried to load a dungeon location image but couldn't find one. | " + Region + " " + enumLoc);
		}

		base.gameObject.SetActive(true);
		var c = this.transform.position;
		this.transform.position = new Vector3(c.x, c.y, -2f);
	}

	/// <summary>
	/// Unlike the base version, this also copies the quest's node name. It does not remove an
	/// existing off-screen pointer or reset the art colour, and it moves the marker to z = -2.
	/// </summary>
	public override void ShowDungeon(CachedQuest quest)
	{
		this.Quest = quest;
		this.QuestNodeName = quest.Quest.NodeName;
		this.Name = quest.DungeonLocationName;


		MissionLocationEnum enumLoc = quest.DungeonLocationArtType;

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
				locArt = list[UnityEngine.Random.Range(0, list.Count)];
			}

			this.Art.sprite = locArt.Art.Art;
		}
		catch (System.Exception)
		{
			Debug.LogError("Tried to load a dungeon location image but couldn't find one. | " + Region + " " + enumLoc);
		}

		base.gameObject.SetActive(true);
		var c = this.transform.position;
		this.transform.position = new Vector3(c.x, c.y, -2f);
	}
}
