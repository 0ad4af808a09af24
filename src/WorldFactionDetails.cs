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

/// <summary>
/// Holds one faction stronghold's data and its roster of offered missions; the map object that
/// shows it is referenced through StageObject.
/// </summary>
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

	public void UpdateQuests()
	{
		// Only the Vanguard builds a roster; for any other faction this does nothing, so existing
		// Quests are kept as they are.
		if (UniqueId.ToLowerInvariant().Contains("vanguard"))
		{
			List<WorldEventsMissionsGeneratedEnum> eventRelatedMissionsToRegion = GuildManager.Instance.GetEventRelatedMissionsToRegion(null);
			List<Quest> questByLoc = QuestEngine.Instance.GetQuestByLoc(QuestGiverLoc.Vanguard, null, true, Kingdom.Capital.UniqueId, new List<WorldEventsMissionsGeneratedEnum> { WorldEventsMissionsGeneratedEnum.Vanguard });
			foreach (Quest item in questByLoc)
			{
				if (!Quests.Contains(item))
				{
					Quests.Add(item);
				}
			}
			// Fewer than three regional events would leave most repeatable quests without their
			// required activity, so five generic mission types are added to widen the pool.
			if (eventRelatedMissionsToRegion.Count < 3)
			{
				List<WorldEventsMissionsGeneratedEnum> list = new List<WorldEventsMissionsGeneratedEnum>
				{
					WorldEventsMissionsGeneratedEnum.TransportGoods,
					WorldEventsMissionsGeneratedEnum.TransportPeople,
					WorldEventsMissionsGeneratedEnum.FindItem,
					WorldEventsMissionsGeneratedEnum.FindPerson,
					WorldEventsMissionsGeneratedEnum.RetrieveStolenGoods
				};
				Utility.Shuffle(list);
				eventRelatedMissionsToRegion.AddRange(list);
			}
			Utility.Shuffle(eventRelatedMissionsToRegion);
			IList<CachedQuest> allActiveQuests = GuildManager.Instance.GetAllActiveQuests();
			int num = 0;
			// Two repeatable quests are wanted; stepping i back makes a duplicate draw retry
			// instead of using up a slot.
			for (int i = 0; i < 2; i++)
			{
				Quest repeatableQuestByType = QuestEngine.Instance.GetRepeatableQuestByType(WorldEventsMissionsGeneratedEnum.Vanguard, RepeatableQuestVariant.Common);
				if (repeatableQuestByType == null || Quests.Contains(repeatableQuestByType))
				{
					continue;
				}
				if (allActiveQuests.FirstOrDefault((CachedQuest q) => q.Quest.NodeName == repeatableQuestByType.NodeName) != null)
				{
					num++;
					// Retries run only while at most five duplicates in a row have been drawn, so
					// a pool made only of active quests cannot loop forever.
					if (num <= 5)
					{
						i--;
					}
					continue;
				}
				bool flag = true;
				foreach (WorldEventsMissionsGeneratedEnum item2 in repeatableQuestByType.RequiredRegionalActivity)
				{
					// If OnlyNeed1RegionalEvent is set, one matching activity is enough; otherwise
					// every required activity must be present.
					if (!eventRelatedMissionsToRegion.Contains(item2))
					{
						flag = false;
						if (repeatableQuestByType.OnlyNeed1RegionalEvent)
						{
							continue;
						}
						break;
					}
					if (repeatableQuestByType.OnlyNeed1RegionalEvent)
					{
						flag = true;
						break;
					}
				}
				// The run of duplicates ends here, so the next slot gets its own five retries.
				num = 0;
				if (flag)
				{
					Quests.Add(repeatableQuestByType);
				}
			}
		}
	}
}
