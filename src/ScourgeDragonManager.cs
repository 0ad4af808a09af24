/*
 * Runs a recurring scourge cycle on the world map. A day-driven state machine moves the world
 * through pre-scourge, active, void-breach and post-scourge phases, and AdvanceDay swaps each
 * city's regional events whenever the phase changes. A scourge picks one city and schedules a
 * dragon attack 60 days later. The attack then opens that city's void portals and sets a horde
 * deadline 150 days out. Closed portals plus bonus score form a raw strength that sets quest
 * difficulty, the countdown tier and the odds of the simulated defence. WorldLoaded must fill
 * VoidPortals before LoadData runs, and SaveData and LoadData must keep the same field order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TinyTween;
using UnityEngine;

public class ScourgeDragonManager
{
	/// <summary>
	/// Returns the single attacked city, or null when no scourge has picked one yet.
	/// </summary>
	public CityDetails CityUnderSiege
	{
		get
		{
			if (this.LastCityAttacked.Count == 0)
			{
				return null;
			}
			return this.LastCityAttacked[0];
		}
	}

	/// <summary>
	/// The order of checks matters. Void breaches are tested before the plain active state, because
	/// both have ScourgeActive set and only the emptied attack-day list tells them apart.
	/// </summary>
	public ScourgeWorldState WorldState
	{
		get
		{
			int currentDaySinceStartOfTime = WorldInfo.Instance.CurrentDaySinceStartOfTime;
			// The attack-day list empties once DoDragonAttack consumes the only scheduled attack.
			// DaysLeftUntilHordeAttack holds an absolute day number, so the breach phase runs up
			// to and including that day.
			if (this.ScourgeAttackDays.Count == 0 && this.ScourgeActive && WorldInfo.Instance.CurrentDaySinceStartOfTime <= this.DaysLeftUntilHordeAttack)
			{
				return ScourgeWorldState.VoidBreaches;
			}
			if (this.ScourgeActive)
			{
				return ScourgeWorldState.ScourgeActive;
			}
			// The post-scourge window lasts 120 days after LastScourgeDate. LastScourgeDate is set
			// when a scourge ends, so this branch depends on a nonzero value.
			if (this.LastScourgeDate != 0 && this.LastScourgeDate + 120 >= currentDaySinceStartOfTime && WorldInfo.Instance.CurrentDaySinceStartOfTime > this.DaysLeftUntilHordeAttack)
			{
				return ScourgeWorldState.PostScourge;
			}
			// Pre-scourge starts 120 days before NextScourgeDate. For example, after Init on day 0
			// the next scourge is on day 1000, so this branch first matches on day 880.
			if (this.NextScourgeDate != 0 && currentDaySinceStartOfTime + 120 >= this.NextScourgeDate)
			{
				return ScourgeWorldState.PreScourge;
			}
			return ScourgeWorldState.None;
		}
	}

	/// <summary>
	/// The write order here is the exact read order in LoadData. The portal count, portals, horde
	/// deadline and bonus score come last, so older saves can stop before them.
	/// </summary>
	public void SaveData(ES2Writer writer)
	{
		writer.Write<ScourgeWorldState>(this.PrevWorldState);
		writer.Write<int>(this.NextScourgeDate);
		writer.Write<int>(this.LastScourgeDate);
		writer.Write<bool>(this.ScourgeActive);
		// The whole attack-day list is written in one call, and LoadData reads it back with
		// ReadList.
		writer.Write<int>(this.ScourgeAttackDays);
		writer.Write<int>(this.LastCityAttacked.Count);
		for (int i = 0; i < this.LastCityAttacked.Count; i++)
		{
			writer.Write<string>(this.LastCityAttacked[i].UniqueId);
		}
		writer.Write<int>(this.ActiveVoidPortals.Count);
		for (int j = 0; j < this.ActiveVoidPortals.Count; j++)
		{
			this.ActiveVoidPortals[j].SaveData(writer);
		}
		writer.Write<int>(this.DaysLeftUntilHordeAttack);
		writer.Write<int>(this.BonusScore);
	}

	public void LoadData(ES2Reader reader)
	{
		this.PrevWorldState = reader.Read<ScourgeWorldState>();
		this.NextScourgeDate = reader.Read<int>();
		this.LastScourgeDate = reader.Read<int>();
		this.ScourgeActive = reader.Read<bool>();
		this.ScourgeAttackDays = reader.ReadList<int>();
		int count = reader.Read<int>();
		this.LastCityAttacked = new List<CityDetails>();
		for (int i = 0; i < count; i++)
		{
			string key = reader.Read<string>();
			// Throws if a saved city id is missing from CitiesDictionary.
			this.LastCityAttacked.Add(RealmSimManager.Instance.CitiesDictionary[key]);
		}
		// At most one attacked city survives a load, because every other method only reads the
		// first or last entry.
		if (this.LastCityAttacked.Count > 1)
		{
			CityDetails firstCity = this.LastCityAttacked[0];
			this.LastCityAttacked = new List<CityDetails>();
			this.LastCityAttacked.Add(firstCity);
		}
		if (this.LastCityAttacked.Count > 0 && this.LastCityAttacked[0].UniqueId.ToLowerInvariant() == "wealden")
		{
			this.LastCityAttacked = new List<CityDetails>();
			this.LastCityAttacked.Add(RealmSimManager.Instance.GetRandomCity(true, true, false));
		}
		// Saves older than this build have no portal, deadline or bonus data, so those fields keep
		// their current values.
		if (SaveLoadManager.Instance.CurSaveFileHeader.VersionNum >= Boot.SpringContentUpdate5204BuildNumber)
		{
			count = reader.Read<int>();
			for (int j = 0; j < count; j++)
			{
				VoidPortalDestinationLoadData data = VoidPortalDestinationObj.PrepareDataDuringLoad(reader);
				// Portals are matched by their position j in the city's list from WorldLoaded.
				// VoidPortals must already hold this city, or the dictionary lookup throws.
				this.VoidPortals[data.cityName][j].LoadData(data);
				this.ActiveVoidPortals.Add(this.VoidPortals[data.cityName][j]);
			}
			this.DaysLeftUntilHordeAttack = reader.Read<int>();
			this.BonusScore = reader.Read<int>();
		}
		// The coroutine finishes restoring visuals after the load completes, since the city's
		// stage object is not ready yet.
		SystemsManager.Instance.StartCoroutine(this._doPostLoadStuff());
	}

	/// <summary>
	/// Waits for loading to end plus half a second, then republishes the scourge city to dialogue
	/// scripts. During void breaches it also waits until the city is visible overhead before
	/// restoring its countdown label.
	/// </summary>
	private IEnumerator _doPostLoadStuff()
	{
		while (SaveLoadManager.Instance.IsCurrentlyLoadingFile)
		{
			yield return null;
		}
		yield return new WaitForSeconds(0.5f);
		if (this.LastCityAttacked.Count > 0)
		{
			TIO.Quests.QuestAndDialogueLoader.Instance.SetVariable("$ScourgeCity", new global::Yarn.Value(this.LastCityAttacked[0].UniqueId));
			if (this.WorldState == ScourgeWorldState.VoidBreaches)
			{
				while (!this.LastCityAttacked[0].stageObject.IsOverheadVisible())
				{
					yield return null;
				}
				// Both values are day numbers, so the difference is the days left. The value 1
				// gets a singular label.
				int daysRemaining = this.DaysLeftUntilHordeAttack - WorldInfo.Instance.CurrentDaySinceStartOfTime;
				if (daysRemaining == 1)
				{
					this.LastCityAttacked[0].stageObject.SetVoidBreachCountdownText(true, "1 day", (int)this.GetScourgeStrengthForYarn());
				}
				else
				{
					this.LastCityAttacked[0].stageObject.SetVoidBreachCountdownText(true, daysRemaining + " days", (int)this.GetScourgeStrengthForYarn());
				}
			}
		}
		yield break;
	}

	/// <summary>
	/// Schedules the first scourge 1000 days after the current day.
	/// </summary>
	public void Init()
	{
		this.NextScourgeDate = WorldInfo.Instance.CurrentDaySinceStartOfTime + 1000;
	}

	/// <summary>
	/// Hidden portals stay in ActiveVoidPortals, so they count as closed in _GetRawScourgeStrength.
	/// </summary>
	public void CloseAllVoidPortals()
	{
		for (int i = 0; i < this.ActiveVoidPortals.Count; i++)
		{
			this.ActiveVoidPortals[i].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Closes the still-open portal nearest the guild's map location. When none is open, index
	/// stays -1 and nothing changes. The positions are compared as Vector2, so z is ignored.
	/// </summary>
	public void FinishedVoidPortal()
	{
		float closestDistance = 99999f;
		int index = -1;
		for (int i = 0; i < this.ActiveVoidPortals.Count; i++)
		{
			if (this.ActiveVoidPortals[i].gameObject.activeSelf)
			{
				float distance = Vector2.Distance(this.ActiveVoidPortals[i].gameObject.transform.position, GuildManager.Instance.GuildWorldMapLocation);
				if (distance < closestDistance)
				{
					closestDistance = distance;
					index = i;
				}
			}
		}
		if (index >= 0)
		{
			this.ActiveVoidPortals[index].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Maps raw strength to a value that falls as the defence grows stronger. For example, a raw
	/// strength of 3 meets the &gt;= 1 step and returns 50.
	/// </summary>
	public float GetScourgeStrength()
	{
		float rawStrength = this._GetRawScourgeStrength();
		if (rawStrength >= 5f)
		{
			return 40f;
		}
		if (rawStrength >= 1f)
		{
			return 50f;
		}
		if (rawStrength >= -4f)
		{
			return 60f;
		}
		if (rawStrength >= -9f)
		{
			return 80f;
		}
		return 100f;
	}

	/// <summary>
	/// Uses the same thresholds as GetScourgeStrength but returns a tier from 1 (weakest) to 5
	/// (strongest). This tier drives the countdown label and quest difficulty.
	/// </summary>
	public float GetScourgeStrengthForYarn()
	{
		float rawStrength = this._GetRawScourgeStrength();
		if (rawStrength >= 5f)
		{
			return 5f;
		}
		if (rawStrength >= 1f)
		{
			return 4f;
		}
		if (rawStrength >= -4f)
		{
			return 3f;
		}
		if (rawStrength >= -9f)
		{
			return 2f;
		}
		return 1f;
	}

	/// <summary>
	/// Only the city picked by the current active scourge can be defended.
	/// </summary>
	public bool CanWeDefendCityYet(string cityId)
	{
		return this.ScourgeActive && this.LastCityAttacked.Count > 0 && this.LastCityAttacked[0].UniqueId == cityId;
	}

	/// <summary>
	/// Inactive portals count as closed and add their difficulty, while open ones subtract theirs.
	/// For example, a city with portals 3,4,4 and eight 5s totals 51. If the closed ones sum to 30
	/// and the open ones to 21, the raw strength is 9 plus BonusScore.
	/// </summary>
	private int _GetRawScourgeStrength()
	{
		int openDifficulty = 0;
		int closedDifficulty = 0;
		for (int i = 0; i < this.ActiveVoidPortals.Count; i++)
		{
			if (this.ActiveVoidPortals[i].gameObject.activeSelf)
			{
				openDifficulty += this.ActiveVoidPortals[i].Difficulty;
			}
			else
			{
				closedDifficulty += this.ActiveVoidPortals[i].Difficulty;
			}
		}
		return closedDifficulty - openDifficulty + this.BonusScore;
	}

	private bool SimulateEndOfScourge()
	{
		int rawStrength = this._GetRawScourgeStrength();
		float successChance = 0f;
		if (rawStrength >= 5)
		{
			successChance = 85f;
		}
		else if (rawStrength >= 1)
		{
			successChance = 70f;
		}
		else if (rawStrength >= -4)
		{
			successChance = 55f;
		}
		else if (rawStrength >= -9)
		{
			successChance = 40f;
		}
		else
		{
			successChance = 25f;
		}
		// Random.Range with ints returns 0 to 99, and the check uses <=. So a chance of 85
		// succeeds on 86 of 100 rolls.
		if (UnityEngine.Random.Range(0, 100) <= successChance)
		{
			ScriptedDialogueSceneManager.Instance.TriggerScriptedScene(ScriptedEventTriggers.SCOURGE_DEFENSE_SIM_SUCCESS, false);
			// Reads the city from ActiveVoidPortals[0], so this must run before _endScourge clears
			// that list, and at least one portal must be present.
			TIO.Quests.QuestAndDialogueLoader.Instance.ShowAdvisorMessage("Scourge Ended", "Successfully Defended!", RealmSimManager.Instance.CitiesDictionary[this.ActiveVoidPortals[0].CityName.ToLowerInvariant()].CityNameDisplay + " was able to fend off the horde's forces. Caelum has been protected from the Scourge for the time being.", "That's great to hear.");
			return true;
		}
		ScriptedDialogueSceneManager.Instance.TriggerScriptedScene(ScriptedEventTriggers.SCOURGE_DEFENSE_SIM_FAILURE, false);
		return false;
	}

	/// <summary>
	/// Does nothing during scripted events, paused scripts, city views or scene changes, so those
	/// days are simply skipped.
	/// </summary>
	public void AdvanceDay()
	{
		if (SystemsManager.Instance.StateManager.CurrentGameState == GameState.ScriptedEvent || TIO.Quests.QuestAndDialogueLoader.Instance.ForceScriptToPause || CityViewerController.Instance.IsInCity || GameSceneManager.Instance.IsChangingScenes)
		{
			return;
		}
		if (WorldInfo.Instance.CurrentDaySinceStartOfTime >= this.NextScourgeDate)
		{
			this.StartScourgeActive();
		}
		else
		{
			switch (this.WorldState)
			{
			case ScourgeWorldState.ScourgeActive:
				if (this.ScourgeAttackDays.Count > 0 && WorldInfo.Instance.CurrentDaySinceStartOfTime >= this.ScourgeAttackDays[0])
				{
					this.DoDragonAttack();
				}
				break;
			case ScourgeWorldState.VoidBreaches:
				// Reaching the horde deadline with no defence quest result ends the scourge by
				// simulation and fails the defence quest.
				if (WorldInfo.Instance.CurrentDaySinceStartOfTime >= this.DaysLeftUntilHordeAttack)
				{
					this.EndOfScourge(true, false);
					TIO.Quests.QuestAndDialogueLoader.Instance.FailQuestSkipResults("Quest.ScourgeCrisisCityDefense");
				}
				else
				{
					this.UpdateDaysRemaining();
				}
				break;
			}
		}
		// PrevWorldState is saved, so a phase change is acted on once, not again after a reload.
		if (this.PrevWorldState != this.WorldState)
		{
			switch (this.WorldState)
			{
			case ScourgeWorldState.None:
				foreach (CityDetails city in RealmSimManager.Instance.GetCities())
				{
					WorldInfo.Instance.RemoveRegionalEvent(RegionalWorldEventEnum.PostScourge, city);
				}
				break;
			case ScourgeWorldState.PreScourge:
				foreach (CityDetails city in RealmSimManager.Instance.GetCities())
				{
					WorldInfo.Instance.AddRegionalEvent(RegionalWorldEventEnum.PreScourge, city);
				}
				break;
			case ScourgeWorldState.ScourgeActive:
				foreach (CityDetails city in RealmSimManager.Instance.GetCities())
				{
					WorldInfo.Instance.AddRegionalEvent(RegionalWorldEventEnum.Scourge, city);
					WorldInfo.Instance.RemoveRegionalEvent(RegionalWorldEventEnum.PreScourge, city);
				}
				break;
			case ScourgeWorldState.PostScourge:
				foreach (CityDetails city in RealmSimManager.Instance.GetCities())
				{
					WorldInfo.Instance.AddRegionalEvent(RegionalWorldEventEnum.PostScourge, city);
					WorldInfo.Instance.RemoveRegionalEvent(RegionalWorldEventEnum.Scourge, city);
				}
				break;
			}
			RealmSimManager.Instance.RepopulateRepeatableQuestInHubs(true, false);
		}
		this.PrevWorldState = this.WorldState;
	}

	/// <summary>
	/// Offers the city defence quest once 30 or fewer days remain, unless it is already active or
	/// was received less than 50 days ago. Then it refreshes the city's countdown label.
	/// </summary>
	public void UpdateDaysRemaining()
	{
		if (this.WorldState == ScourgeWorldState.VoidBreaches && this.LastCityAttacked.Count > 0)
		{
			int daysRemaining = this.DaysLeftUntilHordeAttack - WorldInfo.Instance.CurrentDaySinceStartOfTime;
			if (daysRemaining <= 30 && GuildManager.Instance.GetActiveQuestByNodeName("Quest.ScourgeCrisisCityDefense") == null)
			{
				CachedQuest cachedQuest = QuestEngine.Instance.GetQuestByNodeName("Quest.ScourgeCrisisCityDefense").CreateCachedQuest();
				CachedQuest previousQuest = GuildManager.Instance.GetActiveOrFinishedQuestByNodeName("Quest.ScourgeCrisisCityDefense");
				if (previousQuest != null && WorldInfo.Instance.CurrentDaySinceStartOfTime - previousQuest.DayQuestReceived < 50)
				{
					cachedQuest = null;
				}
				if (cachedQuest != null)
				{
					// Stops the simulation so no further days pass while the quest intro is shown.
					WorldInfo.Instance.StopSim();
					int strengthTier = (int)this.GetScourgeStrengthForYarn();
					// A weaker defence gives a harder quest. Tier 1 gives 5, tiers 2 and 3 give 4,
					// and tiers 4 and 5 give 3.
					switch (strengthTier)
					{
					case 1:
						cachedQuest.Difficulty = 5;
						break;
					case 2:
						cachedQuest.Difficulty = 4;
						break;
					case 3:
						cachedQuest.Difficulty = 4;
						break;
					default:
						cachedQuest.Difficulty = 3;
						break;
					}
					ScriptedDialogueSceneManager.Instance.ShowScriptedEvent(cachedQuest.Quest.IntroEvent, cachedQuest);
				}
			}
			if (this.CityUnderSiege != null)
			{
				if (daysRemaining == 1)
				{
					this.CityUnderSiege.stageObject.SetVoidBreachCountdownText(true, "1 day", (int)this.GetScourgeStrengthForYarn());
				}
				else
				{
					this.CityUnderSiege.stageObject.SetVoidBreachCountdownText(true, daysRemaining + " days", (int)this.GetScourgeStrengthForYarn());
				}
			}
		}
	}

	/// <summary>
	/// Walks root, then group, then city node, then portal transforms. Each portal is hidden and
	/// keyed under its lowercased city-node name. VoidPortals keeps hierarchy order, which
	/// LoadData's index matching relies on.
	/// </summary>
	public void WorldLoaded()
	{
		foreach (Transform portalGroup in RealmSimManager.Instance.VoidPortalRoot)
		{
			foreach (Transform cityNode in portalGroup)
			{
				List<VoidPortalDestinationObj> portals = new List<VoidPortalDestinationObj>();
				foreach (Transform portalTransform in cityNode)
				{
					VoidPortalDestinationObj portal = portalTransform.GetComponent<VoidPortalDestinationObj>();
					portal.gameObject.SetActive(false);
					portals.Add(portal);
				}
				// Only a shuffled copy gets the difficulties, so each portal's difficulty is
				// random while the stored list keeps child order.
				List<VoidPortalDestinationObj> shuffled = new List<VoidPortalDestinationObj>(portals);
				Utility.Shuffle<VoidPortalDestinationObj>(shuffled);
				// There are 11 entries, so a city node can hold at most 11 portals. A twelfth
				// would index past the array.
				int[] difficulties = new int[]
				{
					3,
					4,
					4,
					5,
					5,
					5,
					5,
					5,
					5,
					5,
					5
				};
				int difficultyIndex = 0;
				foreach (VoidPortalDestinationObj voidPortalDestinationObj in shuffled)
				{
					voidPortalDestinationObj.Difficulty = difficulties[difficultyIndex++];
					voidPortalDestinationObj.CityName = cityNode.name.ToLowerInvariant();
				}
				this.VoidPortals[cityNode.name.ToLowerInvariant()] = portals;
			}
		}
	}

	/// <summary>
	/// Removing the only attack day moves WorldState from ScourgeActive to VoidBreaches.
	/// </summary>
	private void DoDragonAttack()
	{
		WorldInfo.Instance.StopSim();
		this.DoScourgeAttackOnCity();
		if (this.ScourgeAttackDays.Count > 0)
		{
			this.ScourgeAttackDays.RemoveAt(0);
		}
	}

	private void StartScourgeActive()
	{
		SystemsManager.Instance.StartChildCoroutine(this._startScourgeActive());
	}

	/// <summary>
	/// An empty place means StartScourgeActive picks a random city.
	/// </summary>
	public void ForceScourge()
	{
		this.ForceScourge("");
	}

	public void ForceScourge(string place)
	{
		this.forcedCityAttack = place;
		this.StartScourgeActive();
	}

	/// <summary>
	/// Schedules the next scourge 700 to 849 days ahead, because the int Range excludes 850. It
	/// picks the city, then dims the global light to 0.4 over a 1-unit tween driven by frame time.
	/// </summary>
	private IEnumerator _startScourgeActive()
	{
		WorldInfo.Instance.StopSim();
		this.NextScourgeDate = WorldInfo.Instance.CurrentDaySinceStartOfTime + UnityEngine.Random.Range(700, 850);
		this.ScourgeActive = true;
		this.ScourgeAttackDays = new List<int>();
		// With one attack, the loop adds a single day, 60 days from now.
		int numAttacks = 1;
		int curTime = WorldInfo.Instance.CurrentDaySinceStartOfTime;
		for (int i = 0; i < numAttacks; i++)
		{
			int attackDay = curTime + 60;
			this.ScourgeAttackDays.Add(attackDay);
			curTime = attackDay;
		}
		this.LastCityAttacked = new List<CityDetails>();
		if (this.forcedCityAttack == "")
		{
			this.LastCityAttacked.Add(RealmSimManager.Instance.GetRandomCity(true, true, true));
		}
		else
		{
			this.LastCityAttacked.Add(RealmSimManager.Instance.GetCityDetails(this.forcedCityAttack));
		}
		FloatTween tween = new FloatTween();
		tween.Start(WorldInfo.Instance.WorldMap.GlobalLight.intensity, 0.4f, 1f, ScaleFuncs.SineEaseInOut);
		while (tween.State == TweenState.Running)
		{
			tween.Update(Time.deltaTime);
			WorldInfo.Instance.WorldMap.GlobalLight.intensity = tween.CurrentValue;
			yield return null;
		}
		WorldInfo.Instance.WorldMap.SetCityLights(true);
		WorldInfo.Instance.RefreshUiInfo();
		ScriptedDialogueSceneManager.Instance.TriggerScriptedScene(ScriptedEventTriggers.ON_SCOURGE_START, false);
		// A forced scourge attacks at once instead of waiting for the attack day.
		if (this.forcedCityAttack != "")
		{
			this.DoDragonAttack();
		}
		yield break;
	}

	public void ScourgeDefenseFinished(bool successs)
	{
		this.EndOfScourge(false, successs);
	}

	public void ModifyScourgeScore(int val)
	{
		this.BonusScore += val;
	}

	public void EndOfScourge(bool simEnd, bool successfulyDefended)
	{
		SystemsManager.Instance.StartCoroutine(this._endScourge(simEnd, successfulyDefended));
	}

	/// <summary>
	/// Waits until dialogue, the world map and the realm have loaded and the world map is showing.
	/// Only then does it change city status and portals.
	/// </summary>
	private IEnumerator _endScourge(bool simEnd, bool successfulyDefended)
	{
		while (!TIO.Quests.QuestAndDialogueLoader.IS_FULLY_LOADED || !WorldInfo.Instance.WorldMap.IsLoaded || !RealmSimManager.Instance.WorldFinishedLoading || GameSceneManager.Instance.IsChangingScenes)
		{
			yield return null;
		}
		while (GameSceneManager.Instance.CurrentWorldState != global::WorldState.WORLD_MAP || !WorldInfo.Instance.WorldMap.WorldMapIsLoaded)
		{
			yield return null;
		}
		if (this.LastCityAttacked.Count > 0)
		{
			this.LastCityAttacked[0].stageObject.SetVoidBreachCountdownText(false, "", 1);
		}
		this.ScourgeActive = false;
		this.LastScourgeDate = WorldInfo.Instance.CurrentDaySinceStartOfTime;
		WorldInfo.Instance.WorldMap.EndScourge();
		// A simulated end replaces the passed success flag with a random roll.
		if (simEnd)
		{
			successfulyDefended = this.SimulateEndOfScourge();
		}
		if (!successfulyDefended)
		{
			this.LastCityAttacked[0].ChangeCityStatus(CityStatus.DESTROYED, 240);
		}
		// The portals are closed and the list cleared only after SimulateEndOfScourge, which reads
		// the first portal.
		foreach (VoidPortalDestinationObj voidPortalDestinationObj in this.ActiveVoidPortals)
		{
			voidPortalDestinationObj.gameObject.SetActive(false);
		}
		this.ActiveVoidPortals = new List<VoidPortalDestinationObj>();
		RealmSimManager.Instance.RepopulateRepeatableQuestInHubs(true, false);
		yield break;
	}

	/// <summary>
	/// Sets the horde deadline to 150 days after the attack day. Demo mode always targets a fixed
	/// city instead.
	/// </summary>
	private void DoScourgeAttackOnCity()
	{
		this.DaysLeftUntilHordeAttack = WorldInfo.Instance.CurrentDaySinceStartOfTime + 150;
		if (Boot.DEMO_MODE)
		{
			WorldInfo.Instance.WorldMap.DoScourgeAttackonCity(RealmSimManager.Instance.GetCityDetails("graveswood"));
			return;
		}
		WorldInfo.Instance.WorldMap.DoScourgeAttackonCity(this.LastCityAttacked[this.LastCityAttacked.Count - 1]);
	}

	public void OnDragonAnimAttackConcluded()
	{
		SystemsManager.Instance.StartChildCoroutine(this._onDragonAnimAttackConcluded());
	}

	/// <summary>
	/// Opens every portal of the attacked city and makes that list the active set. The lowercased
	/// city id must match a city-node name from WorldLoaded.
	/// </summary>
	private IEnumerator _onDragonAnimAttackConcluded()
	{
		List<VoidPortalDestinationObj> portals = this.VoidPortals[this.LastCityAttacked[this.LastCityAttacked.Count - 1].UniqueId.ToLowerInvariant()];
		this.ActiveVoidPortals = new List<VoidPortalDestinationObj>();
		foreach (VoidPortalDestinationObj voidPortalDestinationObj in portals)
		{
			voidPortalDestinationObj.gameObject.SetActive(true);
			this.ActiveVoidPortals.Add(voidPortalDestinationObj);
		}
		yield return null;
		yield break;
	}

	/// <summary>
	/// Day numbers of pending dragon attacks, consumed from the front.
	/// </summary>
	private List<int> ScourgeAttackDays = new List<int>();

	private List<CityDetails> LastCityAttacked = new List<CityDetails>();

	public Dictionary<string, List<VoidPortalDestinationObj>> VoidPortals = new Dictionary<string, List<VoidPortalDestinationObj>>();

	public List<VoidPortalDestinationObj> ActiveVoidPortals = new List<VoidPortalDestinationObj>();

	/// <summary>
	/// An absolute day number, not a count. It is set to attack day + 150.
	/// </summary>
	public int DaysLeftUntilHordeAttack;

	private int NextScourgeDate;

	private int LastScourgeDate;

	private bool ScourgeActive;

	private int BonusScore;

	/// <summary>
	/// A city id used by the next scourge start. An empty string means a random city.
	/// </summary>
	private string forcedCityAttack = "";

	public ScourgeWorldState PrevWorldState;
}
