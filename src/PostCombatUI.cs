/*
 * Runs the end-of-combat screen: SetEncounter works out the XP each survivor gets, rolls enemy and
 * boss drops into loot slots, pads the list to six slots and starts a coroutine that adds one XP
 * panel per living member. Once that coroutine ends (IsSetup), input, item clicks and closing are
 * only accepted while no XP panel is animating. Looting moves items into the party inventory, and
 * closing may warn about loot left behind before it fires the Animator's "Exit" trigger. OnExit
 * advances dungeon time, picks a post-battle event, a dungeon exit or the tile view, and destroys
 * the UI blocker that OnEnable made the parent. SetEncounter must run before OnExit, which reads
 * Encounter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using TIO;
using TIO.Quests;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PostCombatUI : InputHandlerBase
{
	/// <summary>
	/// True only after ShowCharacterPanels has set IsSetup and every spawned XP panel has stopped
	/// animating. Input, item clicks, CloseScreen and OnExit all check this gate.
	/// </summary>
	private bool CanCloseScreen()
	{
		return this.IsSetup && this.CharacterXpComponents.FindAll((EndOfCombatPartyXPGet c) => c.IsAnimating).Count == 0;
	}

	/// <summary>
	/// Returns true while exiting or not yet closable, so the input is consumed and nothing else
	/// reacts. The scroll rect gets the action first, and only an action it did not handle reaches
	/// the switch.
	/// </summary>
	public bool HandleInput(string action, HandledInputObject inputValue)
	{
		if (this.IsExiting || !this.CanCloseScreen())
		{
			return true;
		}
		bool result = this.ScrollRect.HandleInput(action, inputValue);
		if (!result)
		{
			switch (action)
			{
			case "Confirm":
				// Confirm only acts on a controller. With no child slots it closes the screen;
				// otherwise it sends a click to the highlighted item.
				if (TioInputManager.UsingController && inputValue.AsBool)
				{
					if (this.ScrollRect.content.childCount == 0)
					{
						this.CloseScreen();
					}
					else
					{
						TioScrollRect scrollRect = this.ScrollRect;
						GridListItem currentHighlight = (scrollRect != null) ? scrollRect.CurrentHighlight : null;
						if (currentHighlight != null)
						{
							currentHighlight.OnPointerClick(null);
						}
					}
					return true;
				}
				break;
			// Loots everything first, so the CloseScreen scan finds only empty slots and goes
			// straight to the exit animation with no prompt.
			case "Confirm Action":
				if (inputValue.AsBool)
				{
					this.LootAll();
					this.CloseScreen();
					return true;
				}
				break;
			case "Cancel":
				if (inputValue.AsBool)
				{
					this.CloseScreen();
					return true;
				}
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Visits every child slot, including blank padding slots, and plays one loot sound per filled
	/// slot. Slots are emptied with SetItem(null) rather than destroyed, so NumItems is left
	/// unchanged.
	/// </summary>
	private void LootAll()
	{
		foreach (Transform slot in this.ScrollRect.content.transform)
		{
			if (slot.GetComponent<InvItemGraphic>().item != null)
			{
				FModSounds.Instance.PlayOneShot(FModEvents.LootItems, null);
				PartyManager.Instance.AddItemToInventory(slot.GetComponent<InvItemGraphic>().item, true);
				slot.GetComponent<InvItemGraphic>().SetItem(null);
			}
		}
	}

	/// <summary>
	/// Undoes the blur from OnEnable only when DoBlurring is set, and passes through if
	/// CameraAnimManager or its Effects is null. It also releases the primary-popup focus taken in
	/// OnEnable and shows the reticle again.
	/// </summary>
	protected override void OnDisable()
	{
		if (this.DoBlurring)
		{
			CameraAnimManager.Instance?.Effects?.UnDoBlur();
		}
		EventManager.Instance.TriggerClosePrimaryPopup(this);
		base.OnDisable();
		TioInputManager.Instance?.SetReticleVisible(true);
	}

	/// <summary>
	/// Has three outcomes. With no items left it starts the exit animation. With the dungeon key
	/// still listed it shows an OK-only popup and leaves the screen open. With any other items left
	/// it asks yes/no, and only yes starts the exit.
	/// </summary>
	public void CloseScreen()
	{
		if (this.CanCloseScreen() && !this.IsExiting)
		{
			FModSounds.Instance.PlayOneShot(FModEvents.ClosePopup, null);
			bool allSlotsEmpty = true;
			bool foundKey = false;
			// The scan checks every slot and stops early once the dungeon key is found. The key
			// warning appears when any filled slot holds the dungeon key.
			foreach (Transform slot in this.ScrollRect.content.transform)
			{
				if (slot.GetComponent<InvItemGraphic>().item != null)
				{
					if (slot.GetComponent<InvItemGraphic>().item.uniqueID == "tio_DungeonKey")
					{
						foundKey = true;
					}
					allSlotsEmpty = false;
					if (foundKey)
					{
						break;
					}
				}
			}
			if (allSlotsEmpty)
			{
				this.ShowExitAnim();
				return;
			}
			if (foundKey)
			{
				// This popup has just an OK button and returns without exiting, so the screen
				// stays up until the key is taken.
				GenPop keyPopup = PopupManager.Instance.SpawnSimpleGenPop("Important Item", "You are about to leave behind an important item. We might need that key so make sure to grab it.", true);
				keyPopup.AddOkButton();
				keyPopup.Show(true);
				return;
			}
			GenPop genPop = PopupManager.Instance.SpawnSimpleGenPop("Leave Loot?", "Anything we leave behind will be gone, are we sure we don't need it?", true);
			// The lambdas capture genPop, so each button shuts down this same popup.
			genPop.AddButton(ScriptLocalization.tio_no, delegate()
			{
				genPop.Shutdown();
			});
			genPop.AddButton(ScriptLocalization.tio_yes, delegate()
			{
				this.ShowExitAnim();
				genPop.Shutdown();
			});
			genPop.Show(true);
		}
	}

	/// <summary>
	/// IsExiting is set before the trigger, so HandleInput swallows input and CloseScreen cannot
	/// start a second exit while the "Exit" animation plays.
	/// </summary>
	private void ShowExitAnim()
	{
		this.IsExiting = true;
		base.GetComponent<Animator>().SetTrigger("Exit");
	}

	/// <summary>
	/// Checks branches in order: the loss event if one is set and the party is wiped; the
	/// post-battle event if one is set and someone survived; wipe handling; otherwise dialogue and
	/// the tile view. A survivor with no PostBattleEvent reaches the last branch, and a wipe with
	/// no loss event reaches the wipe branch.
	/// </summary>
	public void OnExit()
	{
		if (this.CanCloseScreen())
		{
			TioDungeons.Instance.MapManager.DungeonTime.AdvanceTime(TimeActionEnum.Combat, CombatEngineTIO.Instance.NumRounds);
			bool partySurvived = PartyManager.Instance.GetCurrentAliveParty(true, true).Count > 0;
			if (this.Encounter.PostBattleLossEvent != null && this.Encounter.PostBattleLossEvent != "" && !partySurvived)
			{
				NpcEventManager.Instance.StartNpcEvent(QuestEngine.Instance.CurrentlyActiveQuest, this.Encounter.PostBattleLossEvent);
			}
			else if (this.Encounter.PostBattleEvent != null && this.Encounter.PostBattleEvent != "" && partySurvived)
			{
				NpcEventManager.Instance.StartNpcEvent(QuestEngine.Instance.CurrentlyActiveQuest, this.Encounter.PostBattleEvent);
			}
			else if (!partySurvived)
			{
				if (PartyManager.Instance.CurrentCachedQuest != null)
				{
					OnPartyWipeType onPartyWipe = PartyManager.Instance.CurrentCachedQuest.Quest.OnPartyWipe;
					// Only the Fail wipe type marks the quest's "primary" objective as FAILED;
					// other types leave the quest as it is here.
					if (onPartyWipe == OnPartyWipeType.Fail)
					{
						QuestAndDialogueLoader.Instance.UpdateQuestObjective(PartyManager.Instance.CurrentCachedQuest.Quest.NodeName, "primary", QuestObjectiveStatus.FAILED.ToString(), "");
					}
				}
				// When IronManMode is 0 the next autosave is skipped before the dungeon is exited.
				if (SystemsManager.Instance.DifficultyOptions.IronManMode == 0)
				{
					SaveLoadManager.Instance.DontDoNextAutoSave();
				}
				TioDungeons.Instance.ExitDungeon();
			}
			else
			{
				DynamicDialogueManager.Instance.PlayDialogue();
				TioDungeons.Instance.ShowTileView();
			}
			// Destroys the blocker object that OnEnable made the parent, which takes this screen
			// down with it.
			UnityEngine.Object.Destroy(base.transform.parent.gameObject);
		}
	}

	/// <summary>
	/// The header shows the round count and shows Victory or Defeated from the alive-party count.
	/// All four actions are registered to HandleInput with matching hints. The screen is then moved
	/// under a new UI blocker at the origin (local layout kept) and takes primary-popup focus,
	/// which OnDisable gives back.
	/// </summary>
	public override void OnEnable()
	{
		base.OnEnable();
		this.ElapsedTimeText.SetText(ScriptLocalization.tio_TimeElapsed + " " + CombatEngineTIO.Instance.NumRounds);
		this.VictoryText.SetText((PartyManager.Instance.GetCurrentAliveParty(true, false).Count == 0) ? ScriptLocalization.tio_Defeated : ScriptLocalization.tio_Victory);
		if (this.DoBlurring)
		{
			CameraAnimManager.Instance.Effects.DoBlur();
		}
		this.Inputs.Add(TioInputManager.Instance.RegisterInput("MoveAlt", new TioInputManager.InputHandler(this.HandleInput), this));
		this.Inputs.Add(TioInputManager.Instance.RegisterInput("Confirm", new TioInputManager.InputHandler(this.HandleInput), this));
		this.Inputs.Add(TioInputManager.Instance.RegisterInput("Confirm Action", new TioInputManager.InputHandler(this.HandleInput), this));
		this.Inputs.Add(TioInputManager.Instance.RegisterInput("Cancel", new TioInputManager.InputHandler(this.HandleInput), this));
		this.Hints.Add(new HintObject("MoveAlt", "Move"));
		this.Hints.Add(new HintObject("Confirm", "Loot"));
		this.Hints.Add(new HintObject("Confirm Action", "Loot All"));
		this.Hints.Add(new HintObject("Cancel", "Close"));
		this.UpdateHints();
		TioInputManager.Instance.SetReticleVisible(true);
		this.HasSoloFocus = true;
		base.transform.SetParent(GlobalPrefabs.Instance.CreateUiBlocker(false).transform, false);
		base.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
		EventManager.Instance.TriggerMakePrimaryPopupFocus(this);
	}

	/// <summary>
	/// Waits 0.25 s and then spawns one panel per living member. Panels 0–4 go in Layout and any
	/// further ones go in Layout2. With five or more members, Layout is moved to y = -200. Example:
	/// six members put five panels in Layout and one in Layout2. Each panel gets i * 0.15f, so
	/// panel 3 gets 0.45. IsSetup is set even for an empty party, so the screen can still close
	/// after a wipe.
	/// </summary>
	private IEnumerator ShowCharacterPanels()
	{
		yield return new WaitForSeconds(0.25f);
		IList<BaseClass> currentAliveParty = PartyManager.Instance.GetCurrentAliveParty(true, false);
		if (currentAliveParty.Count > 0)
		{
			if (currentAliveParty.Count >= 5)
			{
				((RectTransform)this.Layout.transform).anchoredPosition = new Vector2(0f, -200f);
			}
			for (int i = 0; i < currentAliveParty.Count; i++)
			{
				EndOfCombatPartyXPGet xpPanel = UnityEngine.Object.Instantiate<EndOfCombatPartyXPGet>(this.EndOfCombatPartyXPGetPrefab, (i < 5) ? this.Layout.transform : this.Layout2.transform);
				xpPanel.SetCharacter(currentAliveParty[i], this, this.XPGained, i * 0.15f);
				this.CharacterXpComponents.Add(xpPanel);
			}
		}
		this.IsSetup = true;
	}

	private void DestroyLists()
	{
		// Object.Destroy is deferred to the end of the frame, so destroying children while walking
		// the transform does not skip any of them.
		foreach (Transform slot in this.ScrollRect.content.transform)
		{
			UnityEngine.Object.Destroy(slot.gameObject);
		}
	}

	/// <summary>
	/// XP is the sum of enemy XP worth, integer-divided by the living count, then scaled by the XP
	/// dungeon mod and rounded. Example: enemies worth 100 and 50 with three members give 150/3 =
	/// 50, and a mod of 1.5 makes it 75. On a wipe, XP is not recomputed and no loot is rolled.
	/// </summary>
	public void SetEncounter(CombatEncounter encounter)
	{
		encounter.SetEncounterRewards();
		this.Encounter = encounter;
		bool partySurvived = PartyManager.Instance.GetCurrentAliveParty(true, false).Count > 0;
		if (partySurvived)
		{
			this.XPGained = Enumerable.Sum<BaseEnemy>(this.Encounter.mEnemies, (BaseEnemy d) => d.GetXpWorth());
			int count = PartyManager.Instance.GetCurrentAliveParty(false, false).Count;
			if (count > 0)
			{
				this.XPGained /= count;
			}
			if (PartyManager.Instance.HasDungeonMod(DungeonModsEnum.XP))
			{
				this.XPGained = Mathf.RoundToInt(this.XPGained * PartyManager.Instance.GetDungeonMod(DungeonModsEnum.XP).Value);
			}
		}
		this.DescriptionText.SetText(LocalizationManager.GetTranslation("tio_PostCombatUiMsg", this.XPGained.ToString(), true, 0, true, false, null, null));
		this.DestroyLists();
		if (TioInputManager.UsingController)
		{
			this.ScrollRect.SetCurSelection();
		}
		if (partySurvived)
		{
			List<InvItemGraphic> itemGraphics = new List<InvItemGraphic>();
			int rolledDrops = 0;
			List<string> droppedIds = new List<string>();
			foreach (BaseEnemy baseEnemy in this.Encounter.mEnemies)
			{
				foreach (string dropEntry in baseEnemy.ItemIdToDrop)
				{
					// An entry is either "id", which always drops, or "id:chance" with chance as a
					// fraction. For "x:0.25" the int roll 0–99 passes when it is at most 25, which
					// is 26 of 100 outcomes.
					string[] dropParts = dropEntry.Split(new char[]
					{
						':'
					});
					bool dropRolled = true;
					if (dropParts.Length > 1)
					{
						dropRolled = (global::UnityEngine.Random.Range(0, 100) <= Utility.RoundToInt(float.Parse(dropParts[1]) * 100f));
					}
					// An id that already dropped in this encounter drops again only when a second
					// roll is 75 or more, which is 25 of 100 outcomes.
					if (dropRolled && (!droppedIds.Contains(dropParts[0]) || global::UnityEngine.Random.Range(0, 100) >= 75))
					{
						this.Encounter.Rewards.Add(dropParts[0]);
						droppedIds.Add(dropParts[0]);
						// rolledDrops counts the drops rolled here. These are the last rolledDrops
						// rewards, and they skip the later loot roll.
						rolledDrops++;
					}
				}
				if (baseEnemy.IsBoss)
				{
					// namedGearChance is the percent chance of named boss gear at the given
					// dungeon difficulty. Difficulties 0 and 1, and any unlisted value, give 0.
					float namedGearChance = 0f;
					switch (PartyManager.Instance.CurrentDungeonDifficulty)
					{
					case 0:
					case 1:
						namedGearChance = 0f;
						break;
					case 2:
						namedGearChance = 30f;
						break;
					case 3:
						namedGearChance = 60f;
						break;
					case 4:
						namedGearChance = 80f;
						break;
					case 5:
						namedGearChance = 100f;
						break;
					}
					// The enchantment is granted when the roll is below the configured chance.
					if (global::UnityEngine.Random.Range(0, 100) < DynamicDataManager.Instance.MiscConfigData.BossRandomEnchantmentChance)
					{
						// The rarity list comes from TioDungeons' difficulty, while
						// namedGearChance above uses PartyManager's. Difficulties 4 and 5 give the
						// same list, and any unlisted value leaves the list empty.
						List<RarityTier> enchantmentRarities = new List<RarityTier>();
						int dungeonDifficulty = TioDungeons.Instance.DungeonDifficulty;
						switch (dungeonDifficulty)
						{
						case 1:
							enchantmentRarities.Add(RarityTier.Common);
							enchantmentRarities.Add(RarityTier.Common);
							enchantmentRarities.Add(RarityTier.Rare);
							break;
						case 2:
							enchantmentRarities.Add(RarityTier.Common);
							enchantmentRarities.Add(RarityTier.Rare);
							enchantmentRarities.Add(RarityTier.Epic);
							break;
						case 3:
							enchantmentRarities.Add(RarityTier.Common);
							enchantmentRarities.Add(RarityTier.Rare);
							enchantmentRarities.Add(RarityTier.Legendary);
							break;
						case 4:
							enchantmentRarities.Add(RarityTier.Common);
							enchantmentRarities.Add(RarityTier.Rare);
							enchantmentRarities.Add(RarityTier.Legendary);
							enchantmentRarities.Add(RarityTier.Masterwork);
							break;
						case 5:
							enchantmentRarities.Add(RarityTier.Common);
							enchantmentRarities.Add(RarityTier.Rare);
							enchantmentRarities.Add(RarityTier.Legendary);
							enchantmentRarities.Add(RarityTier.Masterwork);
							break;
						}
						string lootDropByTagAndRarity = DynamicDataManager.Instance.LootManager.GetLootDropByTagAndRarity(ItemType.Enchantment, "", enchantmentRarities, dungeonDifficulty, true, ArmorTypeEnum.TOTAL, WeaponTypeEnum.TOTAL, OffhandTypeEnum.TOTAL, false, false, false);
						this.AddItemToList(DynamicDataManager.Instance.LootManager.GetCopyOfItem(lootDropByTagAndRarity), itemGraphics);
					}
					// The int roll 0–99 passes when it is at most the chance, so 30 lets 31 of 100
					// outcomes through. If the roll fails or the boss config has no Drops, the
					// else branch gives tiered equipment instead.
					if (global::UnityEngine.Random.Range(0, 100) <= namedGearChance && DynamicDataManager.Instance.CharacterConfig[baseEnemy.ClassName].Drops.Length != 0)
					{
						List<string> bossDrops = new List<string>(DynamicDataManager.Instance.CharacterConfig[baseEnemy.ClassName].Drops);
						string lootID = "";
						// Each Drops entry is comma-separated, and its first field is the id. If
						// the returned index is not below Count, lootID stays "" and is passed on
						// as is.
						int dropIndex = Utility.GetRandomElement(bossDrops);
						if (dropIndex < bossDrops.Count)
						{
							lootID = bossDrops[dropIndex].Split(new char[]
							{
								','
							})[0];
						}
						Item namedGear = DynamicDataManager.Instance.LootManager.GetNamedGear(baseEnemy, lootID, -1);
						if (namedGear != null)
						{
							this.AddItemToList(namedGear, itemGraphics);
						}
					}
					else
					{
						List<string> bossDrops = new List<string>(DynamicDataManager.Instance.CharacterConfig[baseEnemy.ClassName].Drops);
						string lootID = "";
						int dropIndex = Utility.GetRandomElement(bossDrops);
						if (dropIndex < bossDrops.Count)
						{
							lootID = bossDrops[dropIndex].Split(new char[]
							{
								','
							})[0];
						}
						// Tier is the difficulty minus one, floored at 0: difficulty 3 gives tier
						// 2, and 0 or 1 give tier 0.
						int tierLevel = Mathf.Max(0, TioDungeons.Instance.DungeonDifficulty - 1);
						Equipment item = DynamicDataManager.Instance.LootManager.GetEquipmentAtTierLevel(tierLevel, lootID);
						this.AddItemToList(item, itemGraphics);
					}
				}
			}
			for (int j = 0; j < this.Encounter.Rewards.Count; j++)
			{
				string rewardId = this.Encounter.Rewards[j];
				int gold = 0;
				// An id like "250gold" is cut to "250", parsed and added to guild gold as looted,
				// so it never takes a slot.
				if (rewardId.EndsWith("gold") && int.TryParse(rewardId.Substring(0, rewardId.Length - 4), out gold))
				{
					GuildManager.Instance.ModifyGold(gold, GuildManager.GoldOriginType.Looted, false);
				}
				else
				{
					Item copyOfItem = DynamicDataManager.Instance.LootManager.GetCopyOfItem(rewardId);
					bool needsNewSlot = true;
					// Before a new slot is used, the first slot from this call with the same id
					// and room below maxStack gets its count raised by one and is redrawn.
					foreach (InvItemGraphic invItemGraphic in itemGraphics)
					{
						if (invItemGraphic.item.uniqueID == rewardId && invItemGraphic.item.itenCount < invItemGraphic.item.maxStack)
						{
							needsNewSlot = false;
							invItemGraphic.item.itenCount++;
							invItemGraphic.SetItem(invItemGraphic.item);
							break;
						}
					}
					if (copyOfItem.uniqueID == "tioScrap")
					{
						// Range(0, 9) on ints yields 0–8, so 0–6 (7 of 9) set the count to 1 and
						// 7–8 set it to 2. This matters only when the scrap gets a new slot.
						int scrapRoll = UnityEngine.Random.Range(0, 9);
						if (scrapRoll < 7)
						{
							copyOfItem.itenCount = 1;
						}
						else if (scrapRoll < 9)
						{
							copyOfItem.itenCount = 2;
						}
					}
					if (needsNewSlot)
					{
						// The other rewards roll a float from 0 to 100 and are kept when the roll
						// is at most ChanceToLootFromSpecialEnemy × 100. For example, 0.4 keeps
						// rolls up to 40.
						float lootRoll = (j >= this.Encounter.Rewards.Count - rolledDrops) ? 0f : UnityEngine.Random.Range(0f, 100f);
						Debug.Log("Rolling for loot " + lootRoll + ". Needs to be lower than " + copyOfItem.ChanceToLootFromSpecialEnemy * 100f);
						if (lootRoll <= copyOfItem.ChanceToLootFromSpecialEnemy * 100f)
						{
							this.AddItemToList(copyOfItem, itemGraphics);
						}
					}
				}
			}
		}
		// The current combat tile's reward list is replaced with an empty one once the rewards
		// have been handed out.
		TioDungeons.Instance.CurrentCombatTile.mTileObject.combatRewards = new List<string>();
		int slotCount = this.NumItems;
		// The post-increment compares and then adds, so with 2 real items four blank slots are
		// added, and with six or more none are.
		while (slotCount++ < 6)
		{
			UnityEngine.Object.Instantiate<GameObject>(this.ListItemPrefab, this.ScrollRect.content).GetComponent<InvItemGraphic>();
		}
		// Panels are spawned only after the loot list is built. IsSetup stays false until the
		// coroutine finishes.
		base.StartCoroutine(this.ShowCharacterPanels());
	}

	/// <summary>
	/// Breakable equipment starts with DurabilityDmgTracker = Durability × (1 − f). f is 0.5–0.75
	/// for Common, 0.4–0.5 for Rare and 0.2–0.4 for other rarities. Example: Durability 100 with f
	/// 0.6 gives 40. The new slot is wired to OnItemSelected, has its cost and repair button
	/// hidden, and counts toward NumItems.
	/// </summary>
	private void AddItemToList(Item item, List<InvItemGraphic> itemGraphics)
	{
		if (item is Equipment)
		{
			Equipment equipment = item as Equipment;
			if (equipment.Durability.CanBreak)
			{
				float wornFraction = UnityEngine.Random.Range(0.2f, 0.4f);
				RarityTier rarity = item.rarity;
				if (rarity != RarityTier.Common)
				{
					if (rarity == RarityTier.Rare)
					{
						wornFraction = UnityEngine.Random.Range(0.4f, 0.5f);
					}
				}
				else
				{
					wornFraction = UnityEngine.Random.Range(0.5f, 0.75f);
				}
				equipment.Durability.DurabilityDmgTracker = equipment.Durability.Durability - equipment.Durability.Durability * wornFraction;
			}
		}
		InvItemGraphic itemGraphic = UnityEngine.Object.Instantiate<GameObject>(this.ListItemPrefab, this.ScrollRect.content).GetComponent<InvItemGraphic>();
		itemGraphic.ScreenBase = this;
		itemGraphic.showRepairButton = false;
		itemGraphic.HideCost();
		itemGraphic.SelectedCallback = new GridListItem.OnItemSelected(this.OnItemSelected);
		itemGraphic.SetItem(item);
		itemGraphic.RepairButton.SetActive(false);
		itemGraphics.Add(itemGraphic);
		this.NumItems++;
	}

	/// <summary>
	/// Ignored until the screen can close. The item goes to the inventory and its slot is
	/// destroyed, and a blank slot is added so the list keeps its length. When NumItems reaches 0,
	/// CloseScreen finds no items and plays the exit.
	/// </summary>
	private void OnItemSelected(GridListItem element, PointerEventData eventData)
	{
		if (this.CanCloseScreen())
		{
			InvItemGraphic invItemGraphic = element as InvItemGraphic;
			PartyManager.Instance.AddItemToInventory(invItemGraphic.item, true);
			invItemGraphic.SetItem(null);
			UnityEngine.Object.Destroy(element.gameObject);
			UnityEngine.Object.Instantiate<GameObject>(this.ListItemPrefab, this.ScrollRect.content).GetComponent<InvItemGraphic>();
			FModSounds.Instance.PlayOneShot(FModEvents.LootItems, null);
			this.NumItems--;
			if (this.NumItems == 0)
			{
				this.CloseScreen();
			}
		}
	}

	[SerializeField]
	private TextMeshProUGUI ElapsedTimeText;

	[SerializeField]
	private TextMeshProUGUI DescriptionText;

	[SerializeField]
	private TextMeshProUGUI VictoryText;

	[SerializeField]
	private TioScrollRect ScrollRect;

	[SerializeField]
	private GameObject ListItemPrefab;

	[SerializeField]
	private Transform PipsContainer;

	[SerializeField]
	private HorizontalLayoutGroup Layout;

	[SerializeField]
	private HorizontalLayoutGroup Layout2;

	private CombatEncounter Encounter;

	[SerializeField]
	private EndOfCombatPartyXPGet EndOfCombatPartyXPGetPrefab;

	/// <summary>
	/// Set by ShowExitAnim; once true, HandleInput consumes all input and CloseScreen does nothing.
	/// </summary>
	public bool IsExiting;

	/// <summary>
	/// Filled by ShowCharacterPanels; CanCloseScreen waits until none of these panels is animating.
	/// </summary>
	private List<EndOfCombatPartyXPGet> CharacterXpComponents = new List<EndOfCombatPartyXPGet>();

	/// <summary>
	/// XP each surviving member receives, set in SetEncounter and passed to every XP panel.
	/// </summary>
	private int XPGained;

	protected bool DoBlurring = true;

	/// <summary>
	/// Set at the end of ShowCharacterPanels; until then CanCloseScreen returns false.
	/// </summary>
	public bool IsSetup;

	/// <summary>
	/// Counts slots that AddItemToList filled and OnItemSelected removed; blank padding slots are
	/// not counted.
	/// </summary>
	private int NumItems;
}
