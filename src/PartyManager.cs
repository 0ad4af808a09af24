/*
 * Keeps a single scene-surviving record of the player's party during a mission: one or more teams
 * of characters, a 3x3 combat position grid, the carried inventory and new loot, scouting charges,
 * shrine effects, temporary allies and the per-dungeon difficulty. Quest and dungeon flow call
 * into it in order: the active quest is set and the party assembled, StartDungeon and
 * OnEnterDungeon run on entry, and PrepareForEndOfDungeon and OnExitDungeon run on exit, moving
 * items back to the guild. Most party queries go through GetCurrentAliveParty, which switches to
 * the combat engine's list while a dungeon fight runs. SaveData and LoadData must read and write
 * the same fields in the same order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TIO.Quests;
using UnityEngine;

/// <summary>
/// Reached through the lazily found static Instance; every party list is indexed by
/// CurrentTeamInUse, so that index must stay within mCurrentParty.
/// </summary>
public class PartyManager : MonoBehaviour
{
	public static int COMBAT_COL = 0;
	public static int COMBAT_ROW = 1;
	/// <summary>
	/// Filled on first use of Instance, or stays null until some PartyManager exists in a loaded
	/// scene.
	/// </summary>
	private static PartyManager _instance;

	/// <summary>
	/// Cached by _GetCombatEngine; stays null until a "Systems" tagged object with a
	/// CombatEngineTIO is found.
	/// </summary>
	private CombatEngineTIO mCombatEngineRef;

	public string DynamicTravelDestNodeId = "";
	private int NumScoutsRemaining = 3;
	public int PartyLimitOverride = -1;
	/// <summary>
	/// Party size cap: 5 unless PartyLimitOverride holds a value other than -1, which OnExitDungeon
	/// resets.
	/// </summary>
	public int MAX_PARTY_MEMBERS => PartyLimitOverride != -1 ? PartyLimitOverride : 5;

	/// <summary>
	/// Reads the cached field only, so unlike Instance it never runs a scene search.
	/// </summary>
	public static bool isActive => _instance != null;

	/// <summary>
	/// Unity's FindObjectOfType runs only while the cache is null; after the first hit later calls
	/// return the cached object.
	/// </summary>
	public static PartyManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(PartyManager)) as PartyManager;
			}
			return _instance;
		}
	}

	public int CoinOnHand;
	private MessageDisplayedInScene MessageUiObject;
	private List<Item> mLootFromMission = new List<Item>();
	private List<Item> mInventoryItems = new List<Item>();
	public List<DungeonModsEnum> DungeonMods = new List<DungeonModsEnum>();
	public List<BrokenGear> BrokenItems = new List<BrokenGear>();
	/// <summary>
	/// Grid indexed [column, row], each cell holding a character's UNIQUE_ID string, with ""
	/// meaning free; SaveData and LoadData walk it row by row.
	/// </summary>
	private string[,] mCombatPositions = new string[3, 3] { {"", "", ""}, { "", "", "" }, { "", "", "" } };
	public int CurrentSynergyLevel = 0;
	public List<string> LootForNextCombatEncounter = new List<String>();
	public List<SynergyBonusObject> CurrentlyActiveSynergyBonuses = new List<SynergyBonusObject>();
	public bool ForceExitAfterCombat = false;
	public bool TurnInQuestOnExit = false;
	public bool TurnInQuestOnExitAndSkipResults = false;

	private bool mCanWeRest;
	private int mCurrentActiveCharacter;

	private List<BaseClass> mTempPartyMembers = new List<BaseClass>();
	private string mCurrentlyActiveQuestBeingRun = "";
	/// <summary>
	/// Outer list holds teams, inner list that team's members in order; CurrentTeamInUse picks the
	/// team most methods work on.
	/// </summary>
	private List<List<BaseClass>> mCurrentParty = new List<List<BaseClass>>();
	public List<string> ActiveShrineEffects = new List<string>();
	public List<string> InactiveShrineEffects = new List<string>();
	public List<ResistType> PartyTempResist = new List<ResistType>();
	public List<ResistType> PartyTempVulnerability = new List<ResistType>();

	/// <summary>
	/// Holds -1 until CurrentDungeonDifficulty resolves and caches a value; assigning through the
	/// setter, e.g. -1 again, forces a new lookup.
	/// </summary>
	private int dungeonDifficulty = -1;
	public bool IsVoidBreachBattle = false;

	/// <summary>
	/// DontDestroyOnLoad keeps this object, and with it the party and inventory, alive when scenes
	/// change.
	/// </summary>
	private void Awake()
	{
		DontDestroyOnLoad(this);
		EventToPlayOnLoad = "";
	}

	/// <summary>
	/// Resolves the difficulty once and caches it: the active cached quest wins, then the current
	/// scripted scene panel (void portal destination, its quest, its minimum difficulty, or the
	/// open-world estimate). If none of these apply, -1 is returned and the lookup runs again next
	/// time.
	/// </summary>
	public int CurrentDungeonDifficulty
	{
		set => dungeonDifficulty = value;
		get
		{
			// IsVoidBreachBattle is cleared on each fresh lookup and set again only by the void
			// portal branch below.
			if (dungeonDifficulty == -1)
			{
				IsVoidBreachBattle = false;
				if (CurrentCachedQuest != null)
				{
					dungeonDifficulty = Instance.CurrentCachedQuest.Difficulty;
				}
				else
				{
					var panel = QuestAndDialogueLoader.Instance.GetCurrentScriptedSceneUiPanel();
					if (panel != null)
					{
						if (panel.ScriptedEventObject.ScriptedTrigger == ScriptedEventTriggers.VOID_PORTAL &&
						    GuildManager.Instance.DestinationNode.TryGetComponent<VoidPortalDestinationObj>(out var voidNode))
						{
							IsVoidBreachBattle = true;
							dungeonDifficulty = voidNode.Difficulty;
						}
						else if (panel.AssociatedQuest != null)
						{
							dungeonDifficulty = panel.AssociatedQuest.Difficulty;
						}
						else if (panel.ScriptedEventObject.RequiredMinDifficulty != -1)
						{
							dungeonDifficulty = panel.ScriptedEventObject.RequiredMinDifficulty;
						}
						else
						{
                            // The open-world estimate is capped, so an estimate of 7 gives 5 while
                            // 3 stays 3.
                            dungeonDifficulty = Mathf.Min(5, Quest.CalculateDifficultyForOpenWorldEncounter());
                        }
					}
				}
			}

			return dungeonDifficulty;
		}
	}

	/// <summary>
	/// Scales the best member's perception by 8, so an uninjured party scoring 10 gives 80.
	/// </summary>
	public float GetPartyPerceptionChanceToDetect()
	{
		return GetPartyPerception() * 8f;
	}
	
	/// <summary>
	/// Each alive member starts at 10 and loses the amount of each AmbushedChance injury effect;
	/// the result is the highest single member's score, and 0 for an empty party.
	/// </summary>
	public float GetPartyPerception()
	{
		float totalHp = 0;
		float partyCount = 0;
		float best = 0;
		foreach (var c in GetCurrentAliveParty())
		{
			partyCount += 1;
			float amount = 10;
			var injuries = InjuriesManager.Instance.HandleLogic(new InjuryEffectEnum[] 
				{ InjuryEffectEnum.AmbushedChance }, c);
			foreach(var injury in injuries)
			{
				amount -= injury.InjuryEffect.Amount;
			}
			totalHp += amount;

			if (amount > best)
				best = amount;
        }
		return best;
	}

	public bool AreWeClearToContinue => QuestAndDialogueLoader.Instance.currentYarnNodeType == YarnNodeType.NONE;

	/// <summary>
	/// Null is ignored. The count drops by one even when removeEntireStack is set; the entry leaves
	/// both the inventory and the mission loot once its count reaches 0 or the whole stack is asked
	/// for.
	/// </summary>
	public void RemoveItemFromInventory(Item item, bool removeEntireStack = false)
	{
		if (item == null) return;
		item.itenCount-- ;
		if(item.itenCount <= 0 || removeEntireStack)
		{
			mInventoryItems.Remove(item);
			mLootFromMission.Remove(item);
		}
	}

	public Item GetItemFromInventory(string itemId)
	{
		for (int i = 0; i < mInventoryItems.Count; ++i)
		{
			if (mInventoryItems[i].uniqueID == itemId)
			{
				return mInventoryItems[i];
			}
		}
		return null;
	}

	public void ClearInventory()
	{
		UnityEngine.Debug.Log("ClearInventory() called");
		mInventoryItems.Clear();
	}

	/// <summary>
	/// Ignores null and an instance already held. Stackable items add one to the first same-id
	/// stack with room; only when none has room is the item stored as a new entry and, for new
	/// loot, recorded in the mission loot list.
	/// </summary>
	public void AddItemToInventory(Item item, bool isNewLoot)
	{
		if (item == null || mInventoryItems.Contains(item)) return;
		if (item.maxStack > 1)
		{
			// With maxStack 5 and stacks at 5 and 3, the loop skips the full stack and the second
			// becomes 4; the passed item's own count is not added.
			var others = mInventoryItems.FindAll(i => i.uniqueID == item.uniqueID);
			bool wasAdded = false;
			for (int i = 0; i < others.Count; i++)
			{
				if (others[i].itenCount < item.maxStack)
				{
					wasAdded = true;
					others[i].itenCount++;
					break;
				}
			}

			if (!wasAdded)
			{
				mInventoryItems.Add(item);
				if (isNewLoot)
				{
					mLootFromMission.Add(item);
				}
			}
		}
		else
		{
			mInventoryItems.Add(item);
			if (isNewLoot)
			{
				mLootFromMission.Add(item);
			}
		}
	}

	public ShortGuid FindKeyItemId(ItemKeyLockType key)
	{
		return ShortGuid.Empty;
	}

	/// <summary>
	/// Read-only wrapper over the live list, so callers see later changes but cannot add or remove
	/// through it.
	/// </summary>
	public IList<Item> InventoryItems => mInventoryItems.AsReadOnly();
	/// <summary>
	/// Builds a copy and drops every Equipment some member of any team has equipped, matched by
	/// generated id.
	/// </summary>
	public IList<Item> InventoryItemsNotEquipped
	{
		get
		{
			List<Item> ret = new List<Item>(mInventoryItems);
			ret.RemoveAll(r => r is Equipment && GetWhoItemIsCurrentlyEquippedWith(r as Equipment) != null);
			return ret;
		}
	}
	
	/// <summary>
	/// No active quest allows fleeing; with a quest, fleeing needs the dungeon world state and a
	/// quest node name containing neither "prologue" nor "campaign", compared case-insensitively.
	/// </summary>
	public bool CanWeRunAway()
	{
		if (Instance.CurrentCachedQuest != null)
		{
			if (GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON)
			{
				if (Instance.CurrentCachedQuest?.Quest.NodeName.ToLowerInvariant().Contains("prologue") == false)
					return Instance.CurrentCachedQuest?.Quest.NodeName.ToLowerInvariant().Contains("campaign") == false;
			}
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Every consumable in the mission loot is removed from both lists; those naming a resource are
	/// replaced by a fresh copy of it, added as new loot afterwards so the loop doesn't walk over
	/// the items it creates.
	/// </summary>
	public void DoConsumableToResourceConversionIfPossible()
	{
		List<Item> toAdd = new List<Item>();

		for (int i = 0; i < mLootFromMission.Count; i++)
		{
			if (mLootFromMission[i] is ConsumableEquipment)
			{
				var mat = (mLootFromMission[i] as ConsumableEquipment).ConvertsToResourceAtEndOfDungeon;
				// An empty ConvertsToResourceAtEndOfDungeon means the consumable just disappears.
				if (mat != "")
				{
					toAdd.Add(DynamicDataManager.Instance.LootManager.GetCopyOfItem(mat));
				}
				// The removal also takes the item out of mLootFromMission, shifting later entries
				// down one, so i is stepped back to visit the entry that moved into this slot.
				RemoveItemFromInventory(mLootFromMission[i--], true);
			}
		}
		for (int i = 0; i < toAdd.Count; i++)
		{
			AddItemToInventory(toAdd[i], true);
		}
	}

	/// <summary>
	/// Copy of the mission loot without consumables, which
	/// DoConsumableToResourceConversionIfPossible turns into resources.
	/// </summary>
	public IList<Item> LootFromMission
	{
		get
		{
			List<Item> ret = new List<Item>(mLootFromMission);
			ret.RemoveAll(r => r is ConsumableEquipment);
			return ret;
		}
	}

	/// <summary>
	/// Checks the slot matching the item's type on every member of every team and matches by
	/// generated id, not by reference; null when nobody wears it.
	/// </summary>
	public BaseClass GetWhoItemIsCurrentlyEquippedWith(Equipment item)
	{
		foreach (var team in mCurrentParty)
		{
			foreach (var c in team)
			{
				var eq = c.GetEquippedItem(item.itemType);
				if (eq != null && eq.generatedUniqueId == item.generatedUniqueId)
				{
					return c;
				}
			}
		}

		return null;
	}

	public void AddToNextEncounterLoot(string lootUniqueId)
	{
		LootForNextCombatEncounter.Add(lootUniqueId);
	}

	/// <summary>
	/// Drops the mission loot record, takes every carried item that is not Unique rarity out of the
	/// guild inventory, then empties the carried inventory, so Unique items survive only in the
	/// guild.
	/// </summary>
	public void OnPartyWipe()
	{
		mLootFromMission = new List<Item>();
		for (int i = 0; i < mInventoryItems.Count; ++i)
		{
			if (mInventoryItems[i].rarity != RarityTier.Unique)
			{
				GuildManager.Instance.RemoveItemFromGuildInventory(mInventoryItems[i], true);
			}
		}

		ClearInventory();
	}

	/// <summary>
	/// Insertion sort by grid distance, nearest first: each member goes just after the last entry
	/// it is strictly farther than, so with ranges [1,3] a new 3 lands at index 1, ahead of the
	/// existing 3.
	/// </summary>
	public void GetPartySortedByRangeFromEnemy(BaseEnemy enemy, out List<BaseClass> characters, out List<int> range)
	{
		characters = new List<BaseClass>();
		range = new List<int>();
		List<BaseClass> currentParty = new List<BaseClass>(Instance.GetCurrentAliveParty());
		for (int i = 0; i < currentParty.Count; ++i)
		{
			int index = 0;
			int inRange = currentParty[i].StageObject.Cell.GetDistance(enemy.StageObject.Cell);
			for (int j = (characters.Count - 1); j >= 0; --j)
			{
				if (inRange > range[j])
				{
					index = j + 1;
					break;
				}
			}

			characters.Insert(index, currentParty[i]);
			range.Insert(index, inRange);
		}
	}

	/// <summary>
	/// Takes comma-separated trait names and finds the first character in the current scripted
	/// scene's CharactersInvolved, skipping position excludingIndex, who has any listed trait. On a
	/// hit it shows the reaction, sets the Yarn variables and returns true; the current scripted
	/// scene panel must exist.
	/// </summary>
	public bool ParseTraitsAndFindCharacter(string traitsText, int excludingIndex = -1)
	{
		var party = QuestAndDialogueLoader.Instance.GetCurrentScriptedSceneUiPanel().ScriptedEventObject.CharactersInvolved;
		string[] ts = traitsText.Trim().Split(',');

		List<CharacterTrait> traits = new List<CharacterTrait>();
		foreach (string t in ts)
			traits.Add(t.GetEnumFromString<CharacterTrait>());

		// i counts every character, excluded ones included, so the index written to
		// $CharacterWithTrait is the position in CharactersInvolved.
		int i = 0;
		foreach (var bc in party)
		{
			if (i != excludingIndex)
			{
				CharacterTrait foundTrait = CharacterTrait.NONE;
				foreach (CharacterTrait trait in traits)
				{
					if (bc.GetPersonalityTraits().Contains(trait))
					{
						foundTrait = trait;
						break;
					}
				}

				if (foundTrait != CharacterTrait.NONE)
				{
					CombatEngineTIO.Instance.GetPlayerStatsUI(bc).ShowReaction(DialogueReactionType.DisplayOnly, new List<CharacterTrait>() {foundTrait} );
					QuestAndDialogueLoader.Instance.SetVariable("$CharacterWithTrait", new Yarn.Value(i));
					QuestAndDialogueLoader.Instance.SetVariable("$CharacterWithTraitName", new Yarn.Value(bc.CharacterInfo.FirstName));

					// Walks all of the character's traits against the search list and keeps the
					// last match, which may differ from foundTrait when several listed traits
					// apply.
					string traitSearched = "";
					foreach (var t in bc.GetPersonalityTraits())
					{
						foreach(var searchTrait in traits)
						{
							if(searchTrait == t)
							{
								traitSearched = searchTrait.ToString();
							}
						}
					}

					QuestAndDialogueLoader.Instance.SetVariable("$CharacterTraitSearched", new Yarn.Value(traitSearched));
					return true;
				}
			}

			++i;
		}

		return false;
	}

	/// <summary>
	/// Each listed trait, with "any" meaning anyone, claims one different alive member who has a
	/// stats UI, in party order. Matches are written to $Person0, $Person1 and on in the order
	/// found; true only if every trait found someone.
	/// </summary>
	public bool ParseTraitsAndFindMultipleCharacters(string traitsText)
	{
		List<BaseClass> foundCharacters = new List<BaseClass>();
		string[] ts = traitsText.Trim().Split(',');

		List<CharacterTrait> traits = new List<CharacterTrait>();
		foreach (string t in ts)
		{
			if (t.ToLowerInvariant() == "any")
			{
				traits.Add(CharacterTrait.NONE);
            }
			else
			{
                traits.Add(t.GetEnumFromString<CharacterTrait>());
            }
        }

		// Traits are handled in list order, so an early "any" can take a member a later specific
		// trait needed.
		foreach (var trait in traits)
		{
			int i = 0;
			foreach (var bc in Instance.GetCurrentAliveParty())
			{
				if (!foundCharacters.Contains(bc))
				{
					if (bc.GetPersonalityTraits().Contains(trait) || trait == CharacterTrait.NONE)
					{
						var ui = CombatEngineTIO.Instance.GetPlayerStatsUI(bc);
						if (ui != null)
						{
							// Party order is used as the index unless the member also appears in
							// the scripted scene's CharactersInvolved, whose position is used
							// instead.
							int adjustedIndex = i;
							ScriptedSceneUiPanel ssup = QuestAndDialogueLoader.Instance.GetCurrentScriptedSceneUiPanel();
							if (ssup != null) {
								for (int c = 0; c < ssup.ScriptedEventObject.CharactersInvolved.Count; ++c)
								{
									if(ssup.ScriptedEventObject.CharactersInvolved[c] == bc)
									{
										adjustedIndex = c;
										break;
									}
								}
							}

							ui.ShowReaction(DialogueReactionType.DisplayOnly, new List<CharacterTrait>() { trait } );
							QuestAndDialogueLoader.Instance.SetVariable($"$Person{foundCharacters.Count}", new Yarn.Value(adjustedIndex));
							QuestAndDialogueLoader.Instance.SetVariable($"$Person{foundCharacters.Count}Name", new Yarn.Value(bc.CharacterInfo.FirstName));

							foundCharacters.Add(bc);
							break;
						}
					}
				}
				++i;
			}
		}

		if (foundCharacters.Count >= traits.Count)
			return true;
		return false;
	}

	/// <summary>
	/// Looks at the valid neighbouring cells of the character's grid cell and collects units whose
	/// class is flagged IsGoodGuy.
	/// </summary>
	public List<BaseClass> GetAdjacentAllies(BaseClass bc)
	{
		var ret = new List<BaseClass>();

		var cells = bc.StageObject.Cell.GetValidCellNeighbours();
		foreach (var cell in cells)
		{
			if (cell.Unit != null && cell.Unit.CharacterClass.IsGoodGuy)
			{
				ret.Add(cell.Unit.CharacterClass);
			}
		}

		return ret;
	}

	/// <summary>
	/// An occupied cell is logged as an error but still overwritten with this character's id.
	/// </summary>
	public void SetCombatPosition(BaseClass character, CombatPositionCol col, CombatPositionRow row)
	{
		if (mCombatPositions[(int)col, (int)row] != "")
		{
			UnityEngine.Debug.LogError("Trying to set the combat pos of a character to the same as another, this shouldn't be able to happen");
		}
		mCombatPositions[(int)col, (int)row] = character.UNIQUE_ID.Value;
	}

	/// <summary>
	/// Adds up the counts of every campsite stack, so stacks of 2 and 1 give 3 camps; 0 when none
	/// are carried.
	/// </summary>
	public int GetNumTimesWeCanCamp()
	{
		var campsites = mInventoryItems.FindAll(d => d.uniqueID == "tio_campsite");
		if (campsites.Count == 0)
			return 0;
		return campsites.Sum(d => d.itenCount);
	}
	/// <summary>
	/// Scans the grid row by row and returns {column, row} of the first cell holding the id.
	/// </summary>
	public int[] GetCombatPos(ShortGuid guid)
	{
		for (int j = 0; j < 3; ++j)
		{
			for (int i = 0; i < 3; ++i)
			{
				if (mCombatPositions[i, j] == guid.Value)
				{
					return new int[] { i, j };
				}
			}
		}

		// A character with no cell is reported at column 2, row 1.
		return new int[] { 2, 1 };
	}

	public bool IsCombatPosTaken(CombatPositionCol c, CombatPositionRow r)
	{
		return (mCombatPositions[(int)c, (int)r] != "");
	}

	/// <summary>
	/// Uses the list from GetCurrentAliveParty(true), which skips the combat list; the message
	/// shows the amount returned for the last member processed, or 0 for an empty party.
	/// </summary>
	public void AddXp(int xp)
	{
		int amountGained = 0;
		foreach (var BC in GetCurrentAliveParty(true))
		{
			amountGained = BC.AddXp(xp, true);
		}

		QuestAndDialogueLoader.Instance.InsertTextIntoScriptedEvent($"Everyone gained {amountGained}xp.");
	}
	
	/// <summary>
	/// The Gloom dungeon mod overwrites the stored count with 0, so scouting stays off even if the
	/// mod is later removed, until the count is set again.
	/// </summary>
	public bool CanWeScout()
	{
		if (DungeonMods.Contains(DungeonModsEnum.Gloom))
		{
			NumScoutsRemaining = 0;
		}
		return NumScoutsRemaining > 0;
	}

	public int GetScoutsRemaining()
	{
		if (DungeonMods.Contains(DungeonModsEnum.Gloom))
		{
			NumScoutsRemaining = 0;
		}

		return NumScoutsRemaining;
	}

	public void SetScoutingAmount(int amount)
	{
		NumScoutsRemaining = amount;
	}

	public void AddScoutingAmount(int amount)
	{
		NumScoutsRemaining += amount;
	}

	/// <summary>
	/// Never goes below 0, and dungeon hints refresh after every call.
	/// </summary>
	public void UseScout()
	{
		NumScoutsRemaining = Mathf.Max(0, NumScoutsRemaining - 1);
		TioDungeons.Instance.UpdateHints();
	}

	public bool HasJob(CharacterJobEnum job)
	{
		foreach (var c in GetCurrentAliveParty())
		{
			if (c.Job == job)
				return true;
		}

		return false;
	}

	public string EventToPlayOnLoad { get; set; }
	
	/// <summary>
	/// Looked up each time from the guild's active quests by the stored node name, so it is null
	/// when no quest is running or the name has no match.
	/// </summary>
	public CachedQuest CurrentCachedQuest => GuildManager.Instance.GetActiveQuestByNodeName(CurrentlActiveQuestBeingRun);

	/// <summary>
	/// True when there is no quest or no objective with id "primary"; false only when a primary
	/// objective exists and its status isn't SUCCESS.
	/// </summary>
	public bool IsPrimaryObjectiveComplete
	{
		get
		{
			if (CurrentCachedQuest != null)
			{
				for (int i = 0; i < CurrentCachedQuest.Objectives.Count; ++i)
				{
					if (CurrentCachedQuest.Objectives[i].UniqueId == "primary" &&
					    CurrentCachedQuest.Objectives[i].Status != QuestObjectiveStatus.SUCCESS)
					{
						return false;
					}
				}
			}

			return true;
		}
	}
	
	/// <summary>
	/// Rebuilt empty by InitCurrentDungeonBounties.
	/// </summary>
	private List<CachedBounty> mCurrentDungeonBounties = new List<CachedBounty>();

	public void InitCurrentDungeonBounties()
	{
		var cachedBounties = GuildManager.Instance.ActiveBounties;
		mCurrentDungeonBounties = new List<CachedBounty>();
		
		if(QuestEngine.Instance.CurrentlyActiveQuest != null)
		{
			for (int i = 0; i < cachedBounties.Count; i++)
			{
			}
		}
	}

	/// <summary>
	/// Uses one dungeon key if carried. Unless the dungeon is being left without negatives, each
	/// member of the current team gets a loyalty change from spirit, fatigue, broken gear removal,
	/// and loyalty and relationship changes for quest success or failure.
	/// </summary>
	public void PrepareForEndOfDungeon()
	{
		Item dungeonKey = GetItemFromInventory("tio_DungeonKey");
		if (dungeonKey != null)
		{
			RemoveItemFromInventory(dungeonKey);
		}

		if (!TioDungeons.Instance.FORCING_EXIT_DUNGEON_WITHOUT_NEGATIVES)
		{
			for (int i = 0; i < mCurrentParty[CurrentTeamInUse].Count; ++i)
			{
				// Base fatigue falls as the spirit modifier rises: a modifier of 2 gives 15 - 15 =
				// 0, then 5 after the next line.
				float fixedFatigue = 15 - Utility.RoundToInt(7.5f * mCurrentParty[CurrentTeamInUse][i].GetSpiritModifier());
				fixedFatigue += 5;

				// GetSpirit is scaled by 0.1, so 50 becomes 5.0 and 70 becomes 7.0.
				float spirit = mCurrentParty[CurrentTeamInUse][i].GetSpirit() * 0.1f;

				float spiritModification;
				// 7.0 gives +1 loyalty (spirit - 6), 5.0 gives 0, 2.0 gives -1 and 1.0 or lower
				// gives -2.
				if (spirit >= 6f)
                    spiritModification = spirit - 6;
				else if (spirit <= 1)
					spiritModification = -2;
				else if (spirit <= 2.5)
					spiritModification = -1;
				else
					spiritModification = 0;

				mCurrentParty[CurrentTeamInUse][i].AdjustLoyalty(LoyaltyEvents.FromSpiritAdjustment, Utility.RoundToInt(spiritModification));

				// More spirit is better (subtracted, so more positive spirit = less fatigue, vice versa)
				int spiritFatComponent = Utility.RoundToInt(spirit) * -1;

				// More time in dungeon > more fatigue, calculated here
				int accumulatedFatigue = Utility.RoundToInt(TioDungeons.Instance.MapManager.DungeonTime.TotalTime * 0.1f);
				
				// With spirit 5.0 and dungeon TotalTime 100: 5 + (-5) + 10 = 10 fatigue, 20 with
				// UnhealthyLifestyle, then 40 if the harrowing time mod is active.
				fixedFatigue += spiritFatComponent + accumulatedFatigue;

				if (mCurrentParty[CurrentTeamInUse][i].HasTrait(CharacterTrait.UnhealthyLifestyle))
				{
					fixedFatigue += 10;
				}

				if (TioDungeons.Instance.MapManager.DungeonTime.HasTimeMod(TimePartyModEnum.HARROWING_EXPERIENCE))
				{
					fixedFatigue *= 2;
				}

				mCurrentParty[CurrentTeamInUse][i].AddFatigue(Utility.RoundToInt(fixedFatigue));
				mCurrentParty[CurrentTeamInUse][i].Gear.RemoveBrokenGear(mCurrentParty[CurrentTeamInUse][i]);
				// Failure penalties apply only while in a dungeon; success applies wherever the
				// primary objective is complete.
				if (Instance.IsPrimaryObjectiveComplete)
				{
					float loyaltyReward = 3;
					mCurrentParty[CurrentTeamInUse][i].AdjustLoyalty(LoyaltyEvents.QuestComplete, loyaltyReward);
					AlterRelationshipForEntireParty(mCurrentParty[CurrentTeamInUse][i], RelationshipAlteringEvent.MISSION_SUCCESS);
				}
				else if (!TioDungeons.Instance.NotInADungeon)
				{
					float loyaltyChange = -3;
					mCurrentParty[CurrentTeamInUse][i].AdjustLoyalty(LoyaltyEvents.QuestFailed, loyaltyChange);
					AlterRelationshipForEntireParty(mCurrentParty[CurrentTeamInUse][i], RelationshipAlteringEvent.MISSION_FAIL);
				}
			}
		}
	}

	/// <summary>
	/// Members run their dungeon entry step only on a fresh entry, not when resuming from a loaded
	/// save; an object tagged ObjectiveTracker must exist for the tracker reset.
	/// </summary>
	public void OnEnterDungeon(bool justFinishedLoadingAFile = false)
	{
		if (!justFinishedLoadingAFile)
		{
			for (int i = 0; i < mCurrentParty[CurrentTeamInUse].Count; ++i)
			{
				mCurrentParty[CurrentTeamInUse][i].EnterDungeon();
			}
		}

		var objTrack = GameObject.FindGameObjectWithTag("ObjectiveTracker");
		objTrack.GetComponent<ObjectiveTrackerUi>().InitObjectiveTracker();
	}

	/// <summary>
	/// Carried non-consumables move to the guild inventory and consumables are dropped; the carried
	/// list and temporary allies are replaced with empty lists and the party size override returns
	/// to -1.
	/// </summary>
	public void OnExitDungeon()
	{
		EventToPlayOnLoad = "";
		if (mInventoryItems != null)
		{
			for (int i = 0; i < mInventoryItems.Count; ++i)
			{
				Item item = mInventoryItems[i];
				if (!(item is ConsumableEquipment))
				{
					GuildManager.Instance.AddItemToGuildInventory(item, true);
				}
			}
		}

		mInventoryItems = new List<Item>();

		mTempPartyMembers = new List<BaseClass>();

		GuildManager.Instance.RemoveTempNpcsForQuest("");

		PartyLimitOverride = -1;
	}

	/// <summary>
	/// Finds the alive member with the highest current value of the sub-stat; with nobody alive it
	/// returns null and highest stays -999.
	/// </summary>
	public BaseClass GetPartyStatValue(CharacterEnums.CharacterSubStats stats, out float highest)
	{
		highest = -999;
		BaseClass bestMember = null;
		foreach (BaseClass c in GetCurrentAliveParty())
		{
			float statValue = c.GetCurrentSubStat(stats);

			if (statValue > highest)
			{
				bestMember = c;
				highest = statValue;
			}
		}

		return bestMember;
	}

	// Data Methods

	public void SaveData(ES2Writer writer)
	{
		// The grid is written row by row, 9 strings, the same order LoadData reads it back in.
		for (int j = 0; j < 3; ++j)
		{
			for (int i = 0; i < 3; ++i)
			{
				writer.Write(mCombatPositions[i, j]);
			}
		}

		writer.Write(mCurrentlyActiveQuestBeingRun);

		// Team index, team count, then each team's size and member ids; LoadData expects exactly
		// this layout for newer saves.
		writer.Write(CurrentTeamInUse);
		writer.Write(mCurrentParty.Count);
		for (int i = 0; i < mCurrentParty.Count; ++i)
		{
			writer.Write(mCurrentParty[i].Count);    // entries saved in the current team
			for (int j = 0; j < mCurrentParty[i].Count; ++j)
			{
				writer.Write(mCurrentParty[i][j].UNIQUE_ID.ToString());
			}
		}
		
		writer.Write(ForceExitAfterCombat);
		writer.Write(TurnInQuestOnExit);
		writer.Write(DynamicTravelDestNodeId);
		writer.Write(TurnInQuestOnExitAndSkipResults);
		// Each loot item is written as a type tag followed by its own data; tags are tested most
		// specific first and LoadData picks the class from the same strings, so new item types
		// need a tag in both places.
		writer.Write(mLootFromMission.Count);
		for (int i = 0; i < mLootFromMission.Count; ++i)
		{
			if(mLootFromMission[i] is WeaponEquipment)
			{
				writer.Write("Weapon");
			}
			else if (mLootFromMission[i] is ArmorEquipment)
			{
				writer.Write("Armor");
			}
			else if (mLootFromMission[i] is ReadableItem)
			{
				writer.Write("Readable");
			}
			else if (mLootFromMission[i] is TradeGoodItem)
			{
				writer.Write("TradeGood");
			}
			else if (mLootFromMission[i] is ConsumableEquipment)
			{
				writer.Write("Consumable");
			}
			else if (mLootFromMission[i] is OffhandEquipment)
			{
				writer.Write("Offhand");
			}
			else if (mLootFromMission[i] is RelicEquipment)
			{
				writer.Write("Relic");
			}
			else if (mLootFromMission[i] is EnchantmentEquipmentItem)
			{
				writer.Write("Enchantment");
			}
			else
			{
				writer.Write("Item");
			}
			mLootFromMission[i].SaveData(writer);
		}

		writer.Write(mInventoryItems.Count);
		for (int i = 0; i < mInventoryItems.Count; ++i)
		{
			if (mInventoryItems[i] is WeaponEquipment)
			{
				writer.Write("Weapon");
			}
			else if (mInventoryItems[i] is ArmorEquipment)
			{
				writer.Write("Armor");
			}
			else if (mInventoryItems[i] is ReadableItem)
			{
				writer.Write("Readable");
			}
			else if (mInventoryItems[i] is TradeGoodItem)
			{
				writer.Write("TradeGood");
			}
			else if (mInventoryItems[i] is ConsumableEquipment)
			{
				writer.Write("Consumable");
			}
			else if (mInventoryItems[i] is OffhandEquipment)
			{
				writer.Write("Offhand");
			}
			else if (mInventoryItems[i] is RelicEquipment)
			{
				writer.Write("Relic");
			}
			else if (mInventoryItems[i] is EnchantmentEquipmentItem)
			{
				writer.Write("Enchantment");
			}
			else
			{
				writer.Write("Item");
			}
			mInventoryItems[i].SaveData(writer);
		}
		writer.Write(CoinOnHand);
		writer.Write(DungeonMods);
		writer.Write(NumScoutsRemaining);
		writer.Write(ActiveShrineEffects);
		writer.Write(InactiveShrineEffects);
		writer.Write(PartyTempResist);
		writer.Write(PartyTempVulnerability);
		
		// Temporary allies are written as all class names first, then all their data, because
		// LoadData must create each object from its name before it can read its data.
		writer.Write(mTempPartyMembers.Count);
		for (int i = 0; i < mTempPartyMembers.Count; ++i)
		{
			writer.Write(mTempPartyMembers[i].ClassName);
		}

		for (int i = 0; i < mTempPartyMembers.Count; ++i)
		{
			mTempPartyMembers[i].SaveData(writer);
		}
	}

	/// <summary>
	/// Resolves each active effect id through ShrineData and matches on its reward; every active id
	/// must exist in ShrineData.
	/// </summary>
	public bool HasShrineReward(ShrineReward reward)
	{
		for (int i = 0; i < ActiveShrineEffects.Count; ++i)
		{
			if (DynamicDataManager.Instance.ShrineData[ActiveShrineEffects[i]].Reward == reward)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Moves only the first active effect with this reward to the inactive list and stops, so a
	/// second copy stays active.
	/// </summary>
	public void SetShrineRewardInactive(ShrineReward reward)
	{
		for (int i = 0; i < ActiveShrineEffects.Count; ++i)
		{
			if (DynamicDataManager.Instance.ShrineData[ActiveShrineEffects[i]].Reward == reward)
			{
				InactiveShrineEffects.Add(ActiveShrineEffects[i]);
				ActiveShrineEffects.RemoveAt(i);
				return;
			}
		}
	}

	/// <summary>
	/// Value of the first active effect with this reward, or 0 if none is active.
	/// </summary>
	public float ShrineRewardValue(ShrineReward reward)
	{
		for (int i = 0; i < ActiveShrineEffects.Count; ++i)
		{
			if (DynamicDataManager.Instance.ShrineData[ActiveShrineEffects[i]].Reward == reward)
			{
				return DynamicDataManager.Instance.ShrineData[ActiveShrineEffects[i]].Value;
			}
		}
		return 0;
	}

	public string ShrineRewardValueString(ShrineReward reward)
	{
		for (int i = 0; i < ActiveShrineEffects.Count; ++i)
		{
			if (DynamicDataManager.Instance.ShrineData[ActiveShrineEffects[i]].Reward == reward)
			{
				return DynamicDataManager.Instance.ShrineData[ActiveShrineEffects[i]].ValueString;
			}
		}

		return "";
	}
	
	/// <summary>
	/// Reads fields back in SaveData's order, using the save header's version to skip fields older
	/// saves never wrote; new fields have to be appended at the end behind a version check so older
	/// saves still line up.
	/// </summary>
	public void LoadData(ES2Reader reader)
	{
		for (int j = 0; j < 3; ++j)
		{
			for (int i = 0; i < 3; ++i)
			{
				mCombatPositions[i, j] = reader.Read<string>();
			}
		}

		mCurrentlyActiveQuestBeingRun = reader.Read<string>();
		int numCharacters = 0;                                  // Number of characters in the CURRENT team

		// Newer saves carry the team index and several teams; older ones hold a single list with
		// no team index.
		if (SaveLoadManager.Instance.CurSaveFileHeader.VersionNum >= Boot.Update9000BuildNumber)
		{
			CurrentTeamInUse = reader.Read<int>();
			int num_teams = reader.Read<int>();

			mCurrentParty = new List<List<BaseClass>>();
			for (int team = 0; team < num_teams; ++team)
			{
				numCharacters = reader.Read<int>();
				List<BaseClass> members = new List<BaseClass>();
				for (int i = 0; i < numCharacters; ++i)
				{
					ShortGuid id = new ShortGuid(reader.Read<string>());
					var BC = GuildManager.Instance.GetCharacterById(id);
					members.Add(BC);
				}
				mCurrentParty.Add(members);
			}
		}
		else
		{
			// Legacy loading (assuming mCurrentParty is always team 0)
			numCharacters = reader.Read<int>();
			// Older saves are read as one team appended to mCurrentParty, with members added at
			// CurrentTeamInUse.
			mCurrentParty.Add(new List<BaseClass>());

			for (int i = 0; i < numCharacters; ++i)
			{
				ShortGuid id = new ShortGuid(reader.Read<string>());
				var BC = GuildManager.Instance.GetCharacterById(id);
				mCurrentParty[CurrentTeamInUse].Add(BC);
			}
		}

		ForceExitAfterCombat = reader.Read<bool>();
		TurnInQuestOnExit = reader.Read<bool>();
		DynamicTravelDestNodeId = reader.Read<string>();

		// Older saves lack this flag, so it keeps its current value.
		if (SaveLoadManager.Instance.CurSaveFileHeader.VersionNum >= Boot.Update9009BuildNumber)
		{
			TurnInQuestOnExitAndSkipResults = reader.Read<bool>();
		}

		// Runs between reads, so it must not read from the save.
		InitCurrentDungeonBounties();

		int totalLoot = reader.Read<int>();
		mLootFromMission = new List<Item>();
		for (int i = 0; i < totalLoot; ++i)
		{
			string itemType = reader.Read<string>();
			switch (itemType)
			{
				case "Weapon":
					{
						WeaponEquipment item = new WeaponEquipment();
						item.LoadData(reader);
						mLootFromMission.Add(item);
						break;
					}
				case "Armor":
					{
						ArmorEquipment item = new ArmorEquipment();
						item.LoadData(reader);
						mLootFromMission.Add(item);
						break;
					}
				case "Readable":
					{
						ReadableItem item = new ReadableItem();
						item.LoadData(reader);
						mLootFromMission.Add(item);
						break;
					}
				case "TradeGood":
					{
						TradeGoodItem item = new TradeGoodItem();
						item.LoadData(reader);
						mLootFromMission.Add(item);
						break;
					}
				case "Consumable":
					{
						ConsumableEquipment item = new ConsumableEquipment();
						item.LoadData(reader);
						mLootFromMission.Add(item);
						break;
					}
				case "Offhand":
					{
						OffhandEquipment item = new OffhandEquipment();
						item.LoadData(reader);
						mLootFromMission.Add(item);
						break;
					}
				case "Relic":
					{
						RelicEquipment item = new RelicEquipment();
						item.LoadData(reader);
						mLootFromMission.Add(item);
						break;
					}
				case "Enchantment":
					{
						EnchantmentEquipmentItem item = new EnchantmentEquipmentItem();
						item.LoadData(reader);
						mLootFromMission.Add(item);
						break;
					}
				default:
					{
						Item item = new Item();
						item.LoadData(reader);
						mLootFromMission.Add(item);
						break;
					}
			}
		}

		// Same tag-to-class mapping as the loot above, repeated for the carried inventory.
		int numItems = reader.Read<int>();
		mInventoryItems = new List<Item>();
		for (int i = 0; i < numItems; ++i)
		{
			string itemType = reader.Read<string>();
			switch (itemType)
			{
				case "Weapon":
					{
						WeaponEquipment item = new WeaponEquipment();
						item.LoadData(reader);
						mInventoryItems.Add(item);
						break;
					}
				case "Armor":
					{
						ArmorEquipment item = new ArmorEquipment();
						item.LoadData(reader);
						mInventoryItems.Add(item);
						break;
					}
				case "Readable":
					{
						ReadableItem item = new ReadableItem();
						item.LoadData(reader);
						mInventoryItems.Add(item);
						break;
					}
				case "TradeGood":
					{
						TradeGoodItem item = new TradeGoodItem();
						item.LoadData(reader);
						mInventoryItems.Add(item);
						break;
					}
				case "Consumable":
					{
						ConsumableEquipment item = new ConsumableEquipment();
						item.LoadData(reader);
						mInventoryItems.Add(item);
						break;
					}
				case "Offhand":
					{
						OffhandEquipment item = new OffhandEquipment();
						item.LoadData(reader);
						mInventoryItems.Add(item);
						break;
					}
				case "Relic":
					{
						RelicEquipment item = new RelicEquipment();
						item.LoadData(reader);
						mInventoryItems.Add(item);
						break;
					}
				case "Enchantment":
					{
						EnchantmentEquipmentItem item = new EnchantmentEquipmentItem();
						item.LoadData(reader);
						mInventoryItems.Add(item);
						break;
					}
				default:
					{
						Item item = new Item();
						item.LoadData(reader);
						mInventoryItems.Add(item);
						break;
					}
			}
		}
		
		// A member who is neither alive nor dead after loading has base HP set to 0 and is killed
		// through the guild.
		for (int i = 0; i < mCurrentParty[CurrentTeamInUse].Count; ++i)
		{
			if (!mCurrentParty[CurrentTeamInUse][i].IsAlive && !mCurrentParty[CurrentTeamInUse][i].IsDead)
			{
				Debug.LogError("We somehow loaded a turn with someone dead that we thought was alive.");
				var hp = mCurrentParty[CurrentTeamInUse][i].GetSubStat(CharacterEnums.CharacterSubStats.HP);
				hp.BaseValue = 0;
				GuildManager.Instance.KillCharacter(mCurrentParty[CurrentTeamInUse][i]);
			}
		}

		// Coin, dungeon mods and scouts came in one version step, shrine lists and temporary
		// resist lists in later ones; each step is only read if the save is at least that version.
		if (SaveLoadManager.Instance.CurSaveFileHeader.VersionNum >= Boot.DungeonUpdate700BuildNumber)
		{
			CoinOnHand = reader.Read<int>();
			DungeonMods = reader.ReadList<DungeonModsEnum>();
			NumScoutsRemaining = reader.Read<int>();
		}
		if (SaveLoadManager.Instance.CurSaveFileHeader.VersionNum >= Boot.DungeonUpdate7002BuildNumber)
		{
			ActiveShrineEffects = reader.ReadList<string>();
			InactiveShrineEffects = reader.ReadList<string>();
		}

		if (SaveLoadManager.Instance.CurSaveFileHeader.VersionNum >= Boot.DungeonUpdate7003BuildNumber)
		{
			PartyTempResist = reader.ReadList<ResistType>();
			PartyTempVulnerability = reader.ReadList<ResistType>();
		}
		
		if (SaveLoadManager.Instance.CurSaveFileHeader.VersionNum >= Boot.Update9012BuildNumber)
		{
			List<string> types = new List<string>();
			int count = reader.Read<int>();
			for (int i = 0; i < count; ++i)
			{
				types.Add(reader.Read<string>());
			}

			List<BaseClass> newTemps = new List<BaseClass>();
			for (int i = 0; i < types.Count; ++i)
			{
				// Rebuilds each ally from its saved class name, which Type.GetType must resolve,
				// then initialises it before reading its saved data.
				var bc = (BaseClass)Activator.CreateInstance(Type.GetType(types[i]));
				bc.Init(true, "", "", -1, false);
				bc.LoadData(reader);
				newTemps.Add(bc);
			}

			mTempPartyMembers = newTemps;
		}
	}

	/// <summary>
	/// Covers the armor, weapon, off-hand and accessory slots; an empty slot is passed as null and
	/// skipped.
	/// </summary>
	public void PostCharacterLoadCheck(BaseClass character)
	{
		var armor = character.GetEquippedItem(ItemType.Armor);
		UpdateItemsInListsAfterLoad(armor);

		armor = character.GetEquippedItem(ItemType.Weapon);
		UpdateItemsInListsAfterLoad(armor);

		armor = character.GetEquippedItem(ItemType.OffHand);
		UpdateItemsInListsAfterLoad(armor);

		armor = character.GetEquippedItem(ItemType.Accessory);
		UpdateItemsInListsAfterLoad(armor);
	}

	/// <summary>
	/// Swaps any inventory or loot entry with the same generated id for the equipped instance, so
	/// both lists and the character share one object and later reference-based removals find it.
	/// </summary>
	private void UpdateItemsInListsAfterLoad(Item item)
	{
		if (item != null && mInventoryItems.Find(d => d.generatedUniqueId == item.generatedUniqueId) != null)
		{
			mInventoryItems.Remove(mInventoryItems.Find(d => d.generatedUniqueId == item.generatedUniqueId));
			mInventoryItems.Add(item);
		}

		if (item != null && mLootFromMission.Find(d => d.generatedUniqueId == item.generatedUniqueId) != null)
		{
			mLootFromMission.Remove(mLootFromMission.Find(d => d.generatedUniqueId == item.generatedUniqueId));
			mLootFromMission.Add(item);
		}
	}

	public class BrokenGear
	{
		public Equipment Gear;
		public BaseClass BC;
	}
	
	public string CurrentlActiveQuestBeingRun { get => mCurrentlyActiveQuestBeingRun; }

	/// <summary>
	/// Searches the current team and then temporary allies for a stage object wrapping this
	/// GameObject; null if none matches.
	/// </summary>
	public BaseClass GetClassByStageObject(GameObject stageObject)
	{
		if (stageObject == null)
		{
			Debug.LogWarning("We tried to get a class based on a NULL stage object");
			return null;
		}

		foreach (var bc in mCurrentParty[CurrentTeamInUse].Concat(mTempPartyMembers))
		{
			if (bc.StageObject != null && bc.StageObject.GetStageObject() == stageObject)
			{
				return bc;
			}
		}

		return null;
	}

	/// <summary>
	/// Destroys each temporary ally's stage object and GameObject; errors are logged and the entry
	/// is removed anyway.
	/// </summary>
	public void RemoveTempNpcs()
	{
		for (int i = 0; i < mTempPartyMembers.Count; ++i)
		{
			try
			{
				mTempPartyMembers[i].DestroyStageObject();
				if (mTempPartyMembers[i].StageObject == null)
				{
					Debug.LogError("Tried to destroy the stage object of a temp NPC when it didnt exist");
				}
				mTempPartyMembers[i].StageObject.CharacterUnit.OnDestroyed();
				Destroy(mTempPartyMembers[i].StageObject.gameObject);
			}
			catch (Exception e)
			{
				Debug.LogError("RemoveTempNpcs Error::" + e.Message);
			}

			// Removing at i and stepping i back keeps the loop at index 0, so the list always ends
			// empty.
			mTempPartyMembers.RemoveAt(i--);
		}
	}

	/// <summary>
	/// Matches on part of SpecialId and needs the ally to be alive.
	/// </summary>
	public bool IsTempPartyMemberAlive(string n)
	{
		for (int i = 0; i < mTempPartyMembers.Count; ++i)
		{
			if (mTempPartyMembers[i] != null && mTempPartyMembers[i].SpecialId.Contains(n) && mTempPartyMembers[i].IsAlive)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// mCurrentActiveCharacter is a position in the current team, so it must be in range before
	/// this is called.
	/// </summary>
	public BaseClass GetCurrentlyActiveCharacter()
	{
		return mCurrentParty[CurrentTeamInUse][mCurrentActiveCharacter];
	}

	public void SetCurrentActiveCharacterToLeader()
	{
		mCurrentActiveCharacter = 0;
	}

	/// <summary>
	/// Steps through the team and wraps at both ends: with 4 members, 3 + 1 goes to 0 and 0 - 1
	/// goes to 3.
	/// </summary>
	public void NextCurrentActiveCharacter(int direction)
	{
		mCurrentActiveCharacter += direction;
		if (mCurrentActiveCharacter < 0)
		{
			mCurrentActiveCharacter = mCurrentParty[CurrentTeamInUse].Count - 1;
		}
		else if (mCurrentActiveCharacter > mCurrentParty[CurrentTeamInUse].Count - 1)
		{
			mCurrentActiveCharacter = 0;
		}
	}

	/// <summary>
	/// Discards every team, creates empty lists up to the current team index so it stays valid, and
	/// fills only the current team in the given order.
	/// </summary>
	public void SetOrder(List<BaseClass> characters)
	{
		mCurrentParty = new List<List<BaseClass>>();
		for (int i = 0; i <= CurrentTeamInUse; ++i)
		{
			mCurrentParty.Add(new List<BaseClass>());
		}

		foreach (var bc in characters)
		{
			mCurrentParty[CurrentTeamInUse].Add(bc);
			if (bc.StageObject != null)
			{
				bc.StageObject.ToggleLight(mCurrentParty[CurrentTeamInUse].Count == 0);
				bc.StageObject.DisableCollision();
			}
		}
	}

	/// <summary>
	/// For a CLEAR_COMBAT quest with someone alive, completion waits while any occupied tile's last
	/// battle is still enabled or it holds an unvisited scripted event listed in the quest's
	/// dungeon events.
	/// </summary>
	public void CheckForQuestCompletion()
	{
		CachedQuest activeQuest = GuildManager.Instance.GetActiveQuestByNodeName(CurrentlActiveQuestBeingRun);
		if (activeQuest != null && activeQuest.Quest.QuestGoal == QuestGoal.CLEAR_COMBAT && GetCurrentAliveParty().Count > 0)
		{
			foreach (TileObject tile in TioDungeons.Instance.GetOccupiedTiles())
			{
				if (tile.battleEncounter.Count > 0 && tile.battleEncounter[tile.battleEncounter.Count - 1].battleEnabled)
				{
					return;
				}

				if (tile.scriptedEventName != null)
				{
					for (int i = 0; i < activeQuest.Quest.DungeonEvents.Count; ++i)
					{
						if (activeQuest.Quest.DungeonEvents[i].Contains(tile.scriptedEventName) && !tile.hasPartyVisitedHere)
						{
							return;
						}
					}
				}
			}

			activeQuest.MarkObjectiveComplete();
			QuestAndDialogueLoader.Instance.TriggerDungeonComplete();
			// A goal-met event shows instead of marking the primary quest objective complete here.
			if (activeQuest.Quest.GoalMetEvent != "")
			{
				ScriptedDialogueSceneManager.Instance.ShowScriptedEvent(activeQuest.Quest.GoalMetEvent);
				return;
			}

			QuestAndDialogueLoader.Instance.SetPrimaryQuestObjectiveComplete();
		}
	}

	public void SetCanWeRest(bool canWeRest)
	{
		Debug.Log("SetCanWeRest = " + canWeRest);
		mCanWeRest = canWeRest;
	}
	
	/// <summary>
	/// Switching quests always clears both turn-in flags; an empty name together with an empty
	/// script also clears the party and dungeon mods.
	/// </summary>
	public void SetCurretlyActiveQuestWeOnPlaying(string name, string scriptToPlayOnLoad)
	{
		TurnInQuestOnExitAndSkipResults = false;
		TurnInQuestOnExit = false;
		mCurrentlyActiveQuestBeingRun = name;
		EventToPlayOnLoad = scriptToPlayOnLoad;

		QuestAndDialogueLoader.Instance.CurrentQuestCached = QuestEngine.Instance.CurrentlyActiveQuest;

		if (name != "" || scriptToPlayOnLoad != "")
		{
			InitCurrentDungeonBounties();
		}
		else
		{
			ClearCurrentParty();
		}

		// While a save is loading the shrine and temporary resist lists are left as they are;
		// otherwise they start empty.
		if (!SaveLoadManager.ARE_WE_LOADING)
		{
			ActiveShrineEffects = new List<string>();
			InactiveShrineEffects = new List<string>();
			PartyTempVulnerability = new List<ResistType>();
			PartyTempResist = new List<ResistType>();
		}
	}

	public void StopAllPlayerMovements()
	{
		IList<BaseClass> bcs = Instance.GetCurrentAliveParty(true);
		for (int i = 0; i < bcs.Count; ++i)
		{
			bcs[i].SetAnimFloat("Speed", 0);
		}
	}

	public void AlterRelationshipForEntireParty(BaseClass character, RelationshipAlteringEvent relationshipAlteringEvent)
	{
		for (int i = 0; i < mCurrentParty[CurrentTeamInUse].Count; ++i)
		{
			if (character != mCurrentParty[CurrentTeamInUse][i])
			{
				mCurrentParty[CurrentTeamInUse][i].AlterRelationship(character.UNIQUE_ID, relationshipAlteringEvent);
			}
		}
	}

	/// <summary>
	/// Destroys every member's stage object on every team, then replaces the team list, so
	/// mCurrentParty has no teams until one is added again.
	/// </summary>
	public void ClearCurrentParty()
	{
		// Clear Each team
		for (int i = 0; i < mCurrentParty.Count; ++i)
		{
			for (int j = 0; j < mCurrentParty[i].Count; ++j)
			{
				mCurrentParty[i][j].DestroyStageObject();
				if (mCurrentParty[i][j].StageObject != null)
					Destroy(mCurrentParty[i][j].StageObject.gameObject);
			}

			mCurrentParty[i].Clear();
		}

		// Remove all
		mCurrentParty = new List<List<BaseClass>>();
		DungeonMods = new List<DungeonModsEnum>();
	}

	public bool HasDungeonMod(DungeonModsEnum mod)
	{
		return DungeonMods.Contains(mod);
	}

	public DungeonModData GetDungeonMod(DungeonModsEnum mod)
	{
		if (HasDungeonMod(mod))
		{
			return DynamicDataManager.Instance.DungeonMods[mod];
		}

		return null;
	}

	/// <summary>
	/// Members first change relationships for entering together. The loot record starts empty, and
	/// the special character "mainChar0" is moved to the end of the current team, so GetLeader
	/// picks it only when everyone ahead is dead.
	/// </summary>
	public void StartDungeon()
	{
		for (int i = 0; i < GetCurrentAliveParty().Count; ++i)
		{
			AlterRelationshipForEntireParty(GetCurrentAliveParty()[i], RelationshipAlteringEvent.ENTERING_DUNGEON_TOGETHER);
		}

		mLootFromMission = new List<Item>();
		BaseClass guidoCharacter = GuildManager.Instance.GetSpecialCharacter("mainChar0");
		if (mCurrentParty[CurrentTeamInUse].Contains(guidoCharacter))
		{
			mCurrentParty[CurrentTeamInUse].Remove(guidoCharacter);
			mCurrentParty[CurrentTeamInUse].Add(guidoCharacter);
		}
	}

	/// <summary>
	/// Null and enemies are rejected. Team 0 is created if no team exists; a full team shows a
	/// popup and a duplicate is only logged, and either way the code goes on to give the character
	/// a combat position.
	/// </summary>
	public void AddPartyMember(BaseClass character)
	{
		if (character == null)
		{
			Debug.LogError("Can't add to party because character is null");
			return;
		}

		if (character is BaseEnemy)
		{
			Debug.LogWarning("Why did we just try and add an enemy to our party!");
			return;
		}

		if (mCurrentParty.Count == 0)
		{
			mCurrentParty.Add(new List<BaseClass>());
		}

		if (mCurrentParty[CurrentTeamInUse].Count >= Instance.MAX_PARTY_MEMBERS)  //We allow temporary party members to exceed this limit.
		{
			Debug.Log("Tried adding a 6th party member! Can't do that!");

			var popup2 = PopupManager.Instance.SpawnSimpleGenPop("Notice", $"You're party is full. {character.CharacterInfo.FirstLastName} will join you later when you get back to the rest of the Company.", true);
			popup2.AddOkButton();
			popup2.Shutdown();
		}
		else if (mCurrentParty[CurrentTeamInUse].Contains(character))
		{
			UnityEngine.Debug.LogWarning("tried adding a party member that is already in the party");
		}
		else
		{
			mCurrentParty[CurrentTeamInUse].Add(character);
		}

		// Tries the character's desired positions in preference order, up to the party cap, and
		// takes the first free cell; if all are taken no position is set.
		for (int i = 0; i < Instance.MAX_PARTY_MEMBERS; ++i)
		{
			BaseClass.DesiredCombatPos desiredCombatPosition = character.GetDesiredCombatPos(i);
			if (IsCombatPosTaken(desiredCombatPosition.Col, desiredCombatPosition.Row) == false)
			{
				SetCombatPosition(character, desiredCombatPosition.Col, desiredCombatPosition.Row);
				break;
			}
		}
	}

	private void ShutdownUiMessage()
	{
		if (MessageUiObject != null)
		{
			MessageUiObject.Shutdown();
			MessageUiObject = null;
		}
	}

	public void EnemyKilled(BaseEnemy character)
	{
	}

	public void RemoveAllPartyMembers()
	{
		mCurrentParty = new List<List<BaseClass>>();
		mCombatPositions = new string[3, 3] { { "", "", "" }, { "", "", "" }, { "", "", "" } };
	}

	/// <summary>
	/// Clears only the first grid cell holding the character's id.
	/// </summary>
	public void RemovePartyMember(BaseClass character)
	{
		mCurrentParty[CurrentTeamInUse].Remove(character);
		for (int j = 0; j < 3; ++j)
		{
			for (int i = 0; i < 3; ++i)
			{
				if (mCombatPositions[j, i] == character.UNIQUE_ID.ToString())
				{
					mCombatPositions[j, i] = "";
					return;
				}
			}
		}
	}

	/// <summary>
	/// Spirit is applied to the whole current team, alive or not; stats UI refreshes only when a
	/// combat engine is found.
	/// </summary>
	public void AllGenerateSpirit(int spirit)
	{
		if (_GetCombatEngine() != null)
		{
			foreach (var party in GetCurrentParty())
			{
				party.ModifySpirit(spirit);
				_GetCombatEngine().UpdatePlayerStatsUI(party);
			}
		}
		else
		{
			foreach (var party in GetCurrentParty())
			{
				party.ModifySpirit(spirit);
			}
		}
	}

	/// <summary>
	/// Any exception in the lookup, such as no object tagged "Systems", is swallowed and the cached
	/// value, possibly null, is returned.
	/// </summary>
	private CombatEngineTIO _GetCombatEngine()
	{
		try
		{
			if (mCombatEngineRef == null)
			{
				mCombatEngineRef = GameObject.FindGameObjectWithTag("Systems").GetComponent<CombatEngineTIO>();
			}
		}
		catch { }
		return mCombatEngineRef;
	}
	
	public void InitTempMembers()
	{
		mTempPartyMembers = new List<BaseClass>();
	}

	public void AddTempCharacter(BaseClass bc)
	{
		mTempPartyMembers.Add(bc);
	}

	public IList<BaseClass> GetCurrentParty()
	{
		return mCurrentParty[CurrentTeamInUse].AsReadOnly();
	}

	/// <summary>
	/// Each team needs at least 5 members; with no teams this returns true.
	/// </summary>
	public bool AreOurTeamsFull()
	{
		foreach(var team in mCurrentParty)
		{
			if (team.Count < 5)
				return false;
		}
		return true;
	}

	/// <summary>
	/// With no teams this returns true.
	/// </summary>
	public bool DoWeHaveAtLeast1InAllTeams()
	{
		foreach (var team in mCurrentParty)
		{
			if (team.Count == 0)
				return false;
		}
		return true;
	}

	public IList<BaseClass> GetEveryParty()
	{
		List<BaseClass> team = new List<BaseClass>();

		foreach(var t in mCurrentParty)
		{
			foreach(var member in t)
			{
				team.Add(member);
			}
		}

		return team.AsReadOnly();
	}

	/// <summary>
	/// Replaces all teams with teamCount empty ones; CurrentTeamInUse isn't changed, so it must be
	/// below teamCount before team methods run.
	/// </summary>
	public void ConfigureNumberOfTeams(int teamCount)
	{
		mCurrentParty = new List<List<BaseClass>>();
		for (int i = 0; i < teamCount; i++)
		{
			mCurrentParty.Add(new List<BaseClass>());
		}
	}

	/// <summary>
	/// Index into mCurrentParty; set by ChangeTeam and LoadData and saved with the party.
	/// </summary>
	private int CurrentTeamInUse = 0;

	/// <summary>
	/// Hex attack warnings are cleared on the old team's alive members before the index changes; in
	/// a dungeon the party UI refreshes and the players respawn.
	/// </summary>
	public void ChangeTeam(int team)
	{
		foreach (var c in GetCurrentAliveParty())
		{
			c.RemoveAllHexAttackWarnings();
		}

		CurrentTeamInUse = team;

		if (GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON)
		{
			CombatEngineTIO.Instance.HidePlayerEnemyTeamStats();
            CombatEngineTIO.Instance.ShowCurrentPartyUi();
            CombatEngineTIO.Instance.ChangeTeams();
			TioDungeons.Instance.SpawnPlayers();
        }
	}

	public bool IsTempAlly(BaseClass bc)
	{
		return mTempPartyMembers.Contains(bc);
	}

	public BaseClass GetTempPartyMember(string id)
	{
		foreach (var tempPartyMember in mTempPartyMembers)
		{
			if (tempPartyMember.SpecialId.Contains(id))
			{
				return tempPartyMember;
			}
		}

		return null;
	}

	/// <summary>
	/// First alive member in team order, or null when nobody is alive.
	/// </summary>
	public BaseClass GetLeader()
	{
		for (int i = 0; i < mCurrentParty[CurrentTeamInUse].Count; ++i)
		{
			if (mCurrentParty[CurrentTeamInUse][i].IsAlive)
			{
				return mCurrentParty[CurrentTeamInUse][i];
			}
		}

		return null;
	}

	public BaseClass GetPlayerById(ShortGuid id)
	{
		var leader = mCurrentParty[CurrentTeamInUse].Find(c => c.UNIQUE_ID == id);
		return leader;
	}

	/// <summary>
	/// Returns a fresh list. During dungeon combat, unless getAll is set, it uses the combat
	/// engine's active characters, otherwise alive members of the current team; alive temporary
	/// allies are appended unless excluded, and TempExcludedPartyMembers are removed last.
	/// </summary>
	public IList<BaseClass> GetCurrentAliveParty(bool getAll = false, bool alsoGetTempMembers = true)
	{
		List<BaseClass> PartyMembers = new List<BaseClass>();

		if ((GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON) && CombatEngineTIO.Instance != null && CombatEngineTIO.Instance.IsCombatActive && !getAll)
		{
			if(alsoGetTempMembers)
				PartyMembers.AddRange(CombatEngineTIO.Instance.ActiveCharactersInCombat.Concat(mTempPartyMembers.FindAll(d => d.IsAlive)).ToList());
			else
				PartyMembers.AddRange(CombatEngineTIO.Instance.ActiveCharactersInCombat);
		}
		else if (mCurrentParty.Count > 0)
		{
			if (alsoGetTempMembers)
				PartyMembers.AddRange(mCurrentParty[CurrentTeamInUse].FindAll(b => b.IsAlive).AsReadOnly().Concat(mTempPartyMembers.FindAll(d => d.IsAlive)).ToList());
			else
				PartyMembers.AddRange(mCurrentParty[CurrentTeamInUse].FindAll(b => b.IsAlive).AsReadOnly());
		}

		foreach(var o in TempExcludedPartyMembers)
		{
			PartyMembers.Remove(o);
		}

		return PartyMembers;
	}

	public List<BaseClass> TempExcludedPartyMembers = new List<BaseClass>();

	/// <summary>
	/// Sorted by the enemy's hate, ascending: hates 5, 2, 8 give [2, 5, 8], and equal hate goes
	/// after the existing entries.
	/// </summary>
	public IList<BaseClass> GetCurrentAlivePartySortedByMostHated(BaseEnemy enemy)
	{
		IList<BaseClass> partyMembers = GetCurrentAliveParty();

		List<BaseClass> players = new List<BaseClass>();
		for (int i = 0; i < partyMembers.Count; ++i)
		{
			float enemyHateOfCharacter = enemy.GetHateOfCharacter(partyMembers[i]);
			int index = 0;
			for (int j = 0; j < players.Count; ++j)
			{
				float currentPlayerHate = enemy.GetHateOfCharacter(players[j]);
				if (enemyHateOfCharacter < currentPlayerHate)
				{
					break;
				}

				++index;
			}

			players.Insert(index, partyMembers[i]);
		}

		return players;
	}

	public void KillCharacter(BaseClass character)
	{
	}

	/// <summary>
	/// Unity calls this before quitting; Boot.IsShuttingDown is set here.
	/// </summary>
	public void OnApplicationQuit()
	{
		Boot.IsShuttingDown = true;
	}
}
