/*
 * Holds one world-map faction's state (entry flag, kingdom, names, guild reputation) and its
 * offered quest list. UpdateQuests fills that list only for Vanguard factions. It merges location
 * quests from QuestEngine with up to two repeatable Vanguard quests. Each repeatable quest is
 * gated by the region's mission types from GuildManager and by quests already active there.
 * RemoveQuest is the only way entries leave the list.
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
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class WorldFactionDetails
{
	public bool CanEnter;

	public WorldFactionStageObject StageObject;

	public Kingdom Kingdom;

	public string DisplayName = "";

	public string UniqueId = "";

	public string FlagName = "";

	public GuildReputation ReputationWithGuild = new GuildReputation();

	public List<Quest> Quests = new List<Quest>();

	public void RemoveQuest(Quest q)
	{
		Quests.Remove(q);
	}

	/// <summary>
	/// Factions whose UniqueId does not contain "vanguard" (in any case) are left unchanged.
	/// Location quests are merged without duplicates. The draw loop then adds at most two quests,
	/// because a retry never adds anything.
	/// </summary>
	public void UpdateQuests()
	{
		if (UniqueId.ToLowerInvariant().Contains("vanguard"))
		{
			List<WorldEventsMissionsGeneratedEnum> eventRelatedMissionsToRegion = GuildManager.Instance.GetEventRelatedMissionsToRegion(null);
			List<Quest> questByLoc = QuestEngine.Instance.GetQuestByLoc(QuestGiverLoc.Vanguard, null, true, Kingdom.Capital.UniqueId, new List<WorldEventsMissionsGeneratedEnum> { WorldEventsMissionsGeneratedEnum.Vanguard });
			foreach (Quest quest in questByLoc)
			{
				if (!Quests.Contains(quest))
				{
					Quests.Add(quest);
				}
			}
			// With fewer than three regional missions, all five generic types are appended in
			// random order, so the activity check below has more types to match.
			if (eventRelatedMissionsToRegion.Count < 3)
			{
				List<WorldEventsMissionsGeneratedEnum> genericMissions = new List<WorldEventsMissionsGeneratedEnum>
				{
					WorldEventsMissionsGeneratedEnum.TransportGoods,
					WorldEventsMissionsGeneratedEnum.TransportPeople,
					WorldEventsMissionsGeneratedEnum.FindItem,
					WorldEventsMissionsGeneratedEnum.FindPerson,
					WorldEventsMissionsGeneratedEnum.RetrieveStolenGoods
				};
				Utility.Shuffle(genericMissions);
				eventRelatedMissionsToRegion.AddRange(genericMissions);
			}
			Utility.Shuffle(eventRelatedMissionsToRegion);
			IList<CachedQuest> allActiveQuests = GuildManager.Instance.GetAllActiveQuests();
			int duplicateDraws = 0;
			for (int i = 0; i < 2; i++)
			{
				Quest repeatableQuestByType = QuestEngine.Instance.GetRepeatableQuestByType(WorldEventsMissionsGeneratedEnum.Vanguard, RepeatableQuestVariant.Common);
				// A null draw, or one already in Quests, uses up its slot without a retry and
				// without resetting duplicateDraws.
				if (repeatableQuestByType == null || Quests.Contains(repeatableQuestByType))
				{
					continue;
				}
				// A draw whose NodeName matches an active quest is retried in the same slot. Once
				// five retries in a row have been spent, the counter passes 5 and later duplicates
				// consume their slot, until a non-duplicate draw resets the counter.
				if (allActiveQuests.FirstOrDefault((CachedQuest q) => q.Quest.NodeName == repeatableQuestByType.NodeName) != null)
				{
					duplicateDraws++;
					if (duplicateDraws <= 5)
					{
						i--;
					}
					continue;
				}
				bool activityMet = true;
				// With OnlyNeed1RegionalEvent, any one present activity passes. For required [A,
				// B] and a region with only B, A sets false and continues, then B sets true and
				// breaks. Otherwise the first missing activity fails the quest. An empty
				// requirement list passes.
				foreach (WorldEventsMissionsGeneratedEnum requiredActivity in repeatableQuestByType.RequiredRegionalActivity)
				{
					if (!eventRelatedMissionsToRegion.Contains(requiredActivity))
					{
						activityMet = false;
						if (repeatableQuestByType.OnlyNeed1RegionalEvent)
						{
							continue;
						}
						break;
					}
					if (repeatableQuestByType.OnlyNeed1RegionalEvent)
					{
						activityMet = true;
						break;
					}
				}
				duplicateDraws = 0;
				if (activityMet)
				{
					Quests.Add(repeatableQuestByType);
				}
			}
		}
	}
}
