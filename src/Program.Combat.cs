// The start's piece for combat.
using System;
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Program
{
	/// <summary>
	/// Registers, under each key, a function that builds that object in code, plus callbacks for
	/// named clip events on given component types. Code elsewhere, such as CombatSystems and
	/// PlayerTeamStatsUI, fetches these through Loader.Instance.LoadAsset with the same keys.
	/// Because the builders are lambdas that run only when asked for, a builder can load another
	/// key that is registered later in this method.
	/// </summary>
	static void RegisterCombat()
	{
		// Each of the eight class names gets its own prefab path. The foreach variable is a fresh
		// one on every pass, so each builder keeps its own name, for example
		// Guardian/Guardian.prefab.
		foreach (string name in new[] { "Guardian", "Pyrolancer", "Stormcaller", "Pugilist", "Valkyrie", "Huntress", "Icebinder", "Balladeer" })
		{
			EngineHost.RegisterPrefab("Prefabs/CharacterClasses/" + name + "/" + name + ".prefab", () => UnitPrefab<BaseUnitStageObject>(name).gameObject);
		}
		// One enemy prefab for each subfolder of StreamingAssets/Data/Actors/Enemies. Enum.Parse
		// throws when the prefab is built if the folder name is not an EnemyIds value.
		foreach (string folder in Directory.GetDirectories(Path.Combine(Application.streamingAssetsPath, "Data", "Actors", "Enemies")))
		{
			string name = Path.GetFileName(folder);
			EngineHost.RegisterPrefab("Prefabs/Enemies/" + name + "/" + name + ".prefab", () =>
			{
				BaseEnemyStageObject enemy = UnitPrefab<BaseEnemyStageObject>(name);
				enemy.EnemyId = Enum.Parse<EnemyIds>(name);
				// The corrupting foes' first effect is the corrupted hex that they leave; the Dreadknight's second, his pull.
				if (enemy.EnemyId == EnemyIds.Dreadknight || enemy.EnemyId == EnemyIds.Temptress || enemy.EnemyId == EnemyIds.Anguished)
				{
					enemy.EffectPrefabs[0] = EffectTile<CorruptedTile>("CorruptedTile").gameObject;
				}
				// The shooters' sprites carry the helper that their Quickdraw clip calls to loose its arrow.
				if (enemy.EnemyId == EnemyIds.OutlawMarksman || enemy.EnemyId == EnemyIds.SkeletonArcher || enemy.EnemyId == EnemyIds.Warlord)
				{
					enemy.GetComponentInChildren<CharacterAnimationHandler>().gameObject.AddComponent<ShootArrowAnimHelper>();
				}
				if (enemy.EnemyId == EnemyIds.Dreadknight)
				{
					PullOfTheVoidTile pull = EffectTile<PullOfTheVoidTile>("PullOfTheVoid");
					// The Dreadknight fills both slot 0 and slot 1. Every other slot keeps the
					// default effect that UnitPrefab made.
					pull.Obstacle = pull.gameObject.AddComponent<CombatGridObstacle>();
					enemy.EffectPrefabs[1] = pull.gameObject;
				}
				return enemy.gameObject;
			});
		}
		// On an object with AnimCallbackHelper, the Exit clip's event destroys the object's
		// parent; EffectTile adds that helper to each tile.
		EngineHost.RegisterClipEvent<AnimCallbackHelper>("Exit", 10, tile => tile.DestroyParent());
		// A bare object carrying only the overlay component. ObstacleHealthbarOverlay does nothing
		// until it is given its bar rects and an obstacle.
		EngineHost.RegisterPrefab("GlobalPrefabs.ObstacleHealthbar", () => new GameObject("ObstacleHealthbar").AddComponent<ObstacleHealthbarOverlay>().gameObject);
		EngineHost.RegisterPrefab("Prefabs/UI/Combat/HealthOverlay.prefab", () =>
		{
			// Tagged: a unit finds its overlay by the tag, and takes conditions only while it has one.
			GameObject overlay = new GameObject("HealthOverlay");
			overlay.tag = "HPOverlay";
			overlay.AddComponent<PlayerHealthbarOverlay>();
			return overlay;
		});
		// PlayerTeamStatsUI instantiates this key as its default prefab path. The enemy panel
		// below uses the same layout with a different component type.
		EngineHost.RegisterPrefab("Prefabs/UI/Combat/PlayerStats.prefab", () => StatsPanel<PlayerStatsUI>("PlayerStats"));
		EngineHost.RegisterPrefab("Prefabs/UI/Combat/EnemyStats.prefab", () => StatsPanel<EnemyStatsUI>("EnemyStats"));
		// All five status-text paths share one build: an object named after the file, without its
		// extension, with a StatusText and a Text child.
		foreach (string text in new[] { StatusText.STATUS_TEXT_PREFAB, StatusText.COMBAT_DMG_TEXT_PREFAB, StatusText.CRIT_TXT_PREFAB, StatusText.CRIT_SLASH_PREFAB, StatusText.DAMAGE_SLASH_PREFAB })
		{
			EngineHost.RegisterPrefab(text, () =>
			{
				GameObject status = new GameObject(Path.GetFileNameWithoutExtension(text));
				status.AddComponent<StatusText>();
				Make<TextMeshProUGUI>(status.transform, "Text");
				return status;
			});
		}
		// GetChild(0) is the Smear child just made, so the text sits one level deeper than in the
		// plain status texts, under the StatusText and its Animator.
		EngineHost.RegisterPrefab(StatusText.SMEAR_BG_PREFAB, () =>
		{
			GameObject smear = Empty(null, "SmearBG");
			Make<StatusText>(smear.transform, "Smear").gameObject.AddComponent<Animator>();
			Make<TextMeshProUGUI>(smear.transform.GetChild(0), "Text");
			return smear;
		});
		EngineHost.RegisterPrefab("Prefabs/Combat/GeneralEffects/NewRoundText/RoundText.prefab", () => Banner("RoundText"));
		foreach (string marker in new[] { "PartialLineOfSight", "NoLineOfSight", "HalfDamage" })
		{
			// The three marker prefabs differ only in their names; each carries
			// PartialLoSBlockedCell.
			EngineHost.RegisterPrefab("Prefabs/Combat/HexPrefabs/" + marker + ".prefab", () => new GameObject(marker).AddComponent<PartialLoSBlockedCell>().gameObject);
		}
		// Returns the outer MagicImpact object; its Effect child carries the component. PassTurn
		// and ReturnToCinder below are built the same way.
		EngineHost.RegisterPrefab("Prefabs/Combat/SpriteEffects/MagicImpact/MagicImpact.prefab", () => Make<MagicHitEffect>(Empty(null, "MagicImpact").transform, "Effect").transform.parent.gameObject);
		EngineHost.RegisterPrefab("Prefabs/UI/Combat/BuffIcon.prefab", () =>
		{
			BuffDebuffMouseOverUI icon = new GameObject("BuffIcon").AddComponent<BuffDebuffMouseOverUI>();
			icon.Rt = (RectTransform)icon.transform;
			icon.Icon = Make<Image>(icon.transform, "Icon");
			icon.Text = Make<TextMeshProUGUI>(icon.transform, "Text");
			icon.Rounds = Make<TextMeshProUGUI>(icon.transform, "Rounds");
			// The tooltip is loaded when an icon is built, from the builder registered under
			// SkillUI.ObjectToShowHide further down.
			icon.ObjectToShowHide = Loader.Instance.LoadAsset("SkillUI.ObjectToShowHide");
			return icon.gameObject;
		});
		// A different BuffIcon from the one above: just an Image with a tooltip.
		EngineHost.RegisterPrefab("Prefabs/UI/Combat/Buffs/BuffIcon/BuffIcon.prefab", () => Make<Image>(null, "BuffIcon").gameObject.AddComponent<UiElementWithTooltip>().gameObject);
		EngineHost.RegisterPrefab("Prefabs/Combat/SpriteEffects/ConditionEffects/PassTurn/PassTurn.prefab", () => Make<Animator>(Empty(null, "PassTurn").transform, "Effect").transform.parent.gameObject);
		EngineHost.RegisterPrefab("Prefabs/Dungeons/CommonProps/_Hazards/approachingEnemyWarning/approachingEnemyWarning.prefab", () => new GameObject("approachingEnemyWarning").AddComponent<ReinforcementTileHazard>().gameObject);
		EngineHost.RegisterPrefab("Prefabs/Dungeons/Crypt/_SCENES/Props/hazards/fallingRocks.prefab", () => new GameObject("fallingRocks").AddComponent<FallingRocksTrapTile>().gameObject);
		EngineHost.RegisterPrefab("Prefabs/UI/Dungeon/Combat/DeploymentUi.prefab", () =>
		{
			GameObject deployment = new GameObject("DeploymentUi");
			deployment.AddComponent<DeploymentPhaseUI>();
			HintBar(deployment);
			return deployment;
		});
		// Passed as a method group; PostCombatScreen builds the screen each time it is loaded.
		EngineHost.RegisterPrefab("CombatEngineTIO.PostCombatScreenPrefab", PostCombatScreen);
		// The post-combat screen's own Exit event calls OnExit, separate from the tiles' Exit
		// event above.
		EngineHost.RegisterClipEvent<PostCombatUI>("Exit", 15, screen => screen.OnExit());
		// Registered under the names of the dungeon systems' fields that hold them.
		EngineHost.RegisterPrefab("TioDungeons.CharacterPointerAllyPrefab", () => Pointer("CharacterPointerAlly"));
		EngineHost.RegisterPrefab("TioDungeons.CharacterPointerEnemyPrefab", () => Pointer("CharacterPointerEnemy"));
		EngineHost.RegisterPrefab("TioDungeons.AmbushAnimPrefab", () =>
		{
			GameObject ambush = Banner("AmbushAnim");
			// Both texts go under the banner's first child, the Text that Banner makes, beside its
			// own text component.
			Make<TextMeshProUGUI>(ambush.transform.GetChild(0), "Ambush").text = "AMBUSH!";
			Make<TextMeshProUGUI>(ambush.transform.GetChild(0), "BeenAmbushed").text = "AMBUSHED!";
			return ambush;
		});
		EngineHost.RegisterPrefab("TioDungeons.StartOfCombatAnimPrefab", () => Banner("StartOfCombatAnim"));
		EngineHost.RegisterPrefab("CombatEngineTIO.DeathBloodSpray", () => Banner("DeathBloodSpray"));
		EngineHost.RegisterPrefab("SkillUI.ObjectToShowHide", () => new GameObject("AbilityToolTip").AddComponent<ShowHideOnMouseOverObjBase>().gameObject);
		EngineHost.RegisterPrefab("TurnOrderUI.SlotPrefab", () => TurnOrderSlot("TurnOrderSlot"));
		EngineHost.RegisterPrefab("TurnOrderUI.RoundDividerPrefab", () => TurnOrderSlot("RoundDivider"));
		// Any CanvasGroup becomes fully visible on the Show event and invisible on the Hide event.
		EngineHost.RegisterClipEvent<CanvasGroup>("Show", 1, group => group.alpha = 1);
		EngineHost.RegisterClipEvent<CanvasGroup>("Hide", 9, group => group.alpha = 0);
		// Turn order slots carry AnimCallbackHelper, so the DropOff event removes a slot's parent.
		EngineHost.RegisterClipEvent<AnimCallbackHelper>("DropOff", 10, slot => slot.DestroyParent());
		foreach (string arrow in new[] { "PushPullArrowRightPrefab", "PushPullArrowUpRightPrefab", "PushPullArrowDownRightPrefab" })
		{
			// Each push or pull arrow has an Arrow child holding Head and CollisionWarning
			// objects.
			EngineHost.RegisterPrefab("CellGrid." + arrow, () =>
			{
				GameObject prefab = new GameObject(arrow);
				Transform shown = Empty(prefab.transform, "Arrow").transform;
				Empty(shown, "Head");
				Empty(shown, "CollisionWarning");
				return prefab;
			});
		}
		// The Safeguard glyph loops while its channel lasts and the Return to Cinder pentagram waits for its trigger: no
		// clip plays as they wake.
		const string Abilities = "Prefabs/Combat/CharacterAbilities/";
		foreach (string art in new[] { "Stormcaller/Arclightning/arcLightning", "Guardian/BlindingStrike/BlindingStrike", "Guardian/CleansingLight/CleansingLight", "Valkyrie/GuardianAngelWings/GuardianAngelWings", "Pyrolancer/FloorExplosion/floorExplosion", "Stormcaller/Rainfall/rainfall", "Guardian/HolyBarrage/HolyBarrage", "Enemies/SoulConjurer/Attack0/SoulConjurerHitEffect", "Stormcaller/Tempest/tempest" })
		{
			// The file name of each path becomes the object's name, for example HolyBarrage from
			// Guardian/HolyBarrage/HolyBarrage.
			EngineHost.RegisterPrefab(Abilities + art + ".prefab", () => Art(Path.GetFileName(art), true));
		}
		// The extra names become empty children of Effect, for example Diagonal and Straight for
		// the arc line.
		EngineHost.RegisterPrefab(Abilities + "Stormcaller/Arclightning/arcLightningLine.prefab", () => Art("arcLightningLine", true, "Diagonal", "Straight"));
		EngineHost.RegisterPrefab(Abilities + "Pyrolancer/Heatwave/Heatwave.prefab", () => Art("Heatwave", true, "side", "up", "down"));
		EngineHost.RegisterPrefab(Abilities + "Guardian/Safeguard/SafeguardGlyph.prefab", () => Art("SafeguardGlyph", false));
		// The pentagram gets only an Animator: it has no AbilityArtPrefabBase and no DefaultState.
		EngineHost.RegisterPrefab(Abilities + "Pyrolancer/ReturnToCinder/ReturnToCinder.prefab", () => Make<Animator>(Empty(null, "ReturnToCinder").transform, "Pentagram").transform.parent.gameObject);
		// The art reports its hit and the end of its Effect clip through these two events.
		// DefaultState starts that clip when the art is enabled.
		EngineHost.RegisterClipEvent<AbilityArtPrefabBase>("Effect", 10, art => art.OnAttackHit());
		EngineHost.RegisterClipEvent<AbilityArtPrefabBase>("Effect", 20, art => art.OnAnimComplete());
		EngineHost.RegisterPrefab("Prefabs/UI/Guild/DebugTestScreen.prefab", () =>
		{
			DebugTestScreen screen = new GameObject("DebugTestScreen").AddComponent<DebugTestScreen>();
			// Each button on the debug screen is wired by its child name to one method of the
			// screen.
			OnClick<DebugTestScreen>(screen.transform, "SpawnLeftButton", debug => debug.OnSpawnEnemyLeft());
			OnClick<DebugTestScreen>(screen.transform, "SpawnRightButton", debug => debug.OnSpawnEnemyRight());
			OnClick<DebugTestScreen>(screen.transform, "SpawnTopButton", debug => debug.OnSpawnEnemyTop());
			OnClick<DebugTestScreen>(screen.transform, "SpawnBottomButton", debug => debug.OnSpawnEnemyBottom());
			OnClick<DebugTestScreen>(screen.transform, "CloseButton", debug => debug.OnClose());
			return screen.gameObject;
		});
	}

	/// <summary>A tile that expires plays its exit clip, whose end removes it.</summary>
	static T EffectTile<T>(string name) where T : EffectedTile
	{
		T tile = new GameObject(name).AddComponent<T>();
		// The Animator goes in Anim as well so the tile can play its clips. AnimCallbackHelper is
		// what the Exit event in RegisterCombat calls to destroy the tile.
		tile.Anim = tile.gameObject.AddComponent<Animator>();
		tile.gameObject.AddComponent<AnimCallbackHelper>();
		return tile;
	}

	/// <summary>Art that loops until the code removes it plays no clip as it wakes.</summary>
	static GameObject Art(string name, bool plays, params string[] parts)
	{
		GameObject art = new GameObject(name);
		// AbilityArtPrefabBase and its Animator sit on the Effect child, not on the returned root.
		GameObject effect = Make<AbilityArtPrefabBase>(art.transform, "Effect").gameObject;
		effect.AddComponent<Animator>();
		if (plays)
		{
			effect.AddComponent<DefaultState>().State = "Effect";
		}
		foreach (string part in parts)
		{
			Empty(effect.transform, part);
		}
		return art;
	}

	/// <summary>Plays the state that its animator enters as it wakes (the stand-in's animators have no state machine to enter it).</summary>
	public class DefaultState : MonoBehaviour
	{
		public string State;

		/// <summary>
		/// This runs every time the object is enabled, not only the first time.
		/// </summary>
		void OnEnable() => GetComponent<Animator>().Play(State);
	}

	/// <summary>
	/// Wires the combat engine and dungeon systems on an existing Systems object to the UI under
	/// the canvas and to prefabs from the loader. The canvas must already have a CombatUI child,
	/// and a CellGrid object and a Units-tagged object must exist, because the Find and
	/// GetComponent results are used without checks.
	/// </summary>
	static void CombatSystems(GameObject systems, GameObject canvas)
	{
		CombatEngineTIO combat = systems.GetComponent<CombatEngineTIO>();
		combat.CombatUi = canvas.transform.Find("CombatUI");
		combat.OverlayMaterial = new Material();
		combat.PostCombatScreenPrefab = Loader.Instance.LoadAsset("CombatEngineTIO.PostCombatScreenPrefab");
		SerializedField(combat, "DeathBloodSpray", Loader.Instance.LoadAsset("CombatEngineTIO.DeathBloodSpray"));
		ExtraCombatInfoUI info = Make<ExtraCombatInfoUI>(systems.transform, "ExtraCombatInfo");
		CanvasGroup banner = Make<CanvasGroup>(info.transform, "Anim");
		// The banner starts hidden; a Show clip event sets its alpha to 1.
		banner.alpha = 0;
		SerializedField(info, "Anim", banner.gameObject.AddComponent<Animator>());
		SerializedField(info, "Rect", banner.transform);
		SerializedField(info, "Text", Make<TextMeshProUGUI>(banner.transform, "Text"));
		SerializedField(combat, "ExtraCombatInfo", info);
		// The units that deployment places on the grid stand under the Units object.
		GameObject.Find("CellGrid").GetComponent<TioUnitDeploymentGenerator>().UnitsParent = GameObject.FindGameObjectWithTag("Units").transform;
		TioDungeons dungeons = systems.GetComponent<TioDungeons>();
		dungeons.CharacterPointerAllyPrefab = Loader.Instance.LoadAsset("TioDungeons.CharacterPointerAllyPrefab");
		dungeons.CharacterPointerEnemyPrefab = Loader.Instance.LoadAsset("TioDungeons.CharacterPointerEnemyPrefab");
		dungeons.AmbushAnimPrefab = Loader.Instance.LoadAsset("TioDungeons.AmbushAnimPrefab");
		dungeons.StartOfCombatAnimPrefab = Loader.Instance.LoadAsset("TioDungeons.StartOfCombatAnimPrefab");
	}

	/// <summary>
	/// Builds the end-of-combat screen with a scroll list whose content is a child of it. A
	/// list-row graphic and a party XP entry are made as separate, unparented objects and stored in
	/// the screen's fields as templates.
	/// </summary>
	static GameObject PostCombatScreen()
	{
		PostCombatUI screen = new GameObject("PostCombatScreen").AddComponent<PostCombatUI>();
		screen.gameObject.AddComponent<Animator>();
		TioScrollRect list = Make<TioScrollRect>(screen.transform, "ScrollRect");
		list.content = (RectTransform)Empty(list.transform, "Content").transform;
		InvItemGraphic item = new GameObject("InvItemGraphic").AddComponent<InvItemGraphic>();
		Make<Image>(item.transform, "HighlightBG");
		Empty(item.transform, "Frame");
		SerializedField(screen, "ListItemPrefab", item.gameObject);
		EndOfCombatPartyXPGet xp = new GameObject("EndOfCombatPartyXPGet").AddComponent<EndOfCombatPartyXPGet>();
		Make<TioMeter>(xp.transform, "XpMeter");
		Make<TioPortraits>(xp.transform, "Portrait");
		Make<TextMeshProUGUI>(xp.transform, "StatusTextLink").gameObject.AddComponent<LinkText>();
		SerializedField(screen, "EndOfCombatPartyXPGetPrefab", xp);
		HintBar(screen.gameObject);
		return screen.gameObject;
	}

	/// <summary>
	/// Player and enemy panels share this layout and differ only in the component type.
	/// </summary>
	static GameObject StatsPanel<T>(string name) where T : PlayerStatsUI
	{
		GameObject panel = new GameObject(name);
		panel.AddComponent<T>().Fader = Empty(panel.transform, "Fader");
		// GetComponent<T> returns the component added just above, so its Fader starts inactive.
		panel.GetComponent<T>().Fader.SetActive(false);
		panel.AddComponent<ClicksStatsPanel>();
		panel.AddComponent<HoversStatsPanel>();
		Make<TextMeshProUGUI>(panel.transform, "CharacterName");
		foreach (string injury in new[] { "HeadInjury", "TorsoInjury", "LegInjury", "ArmInjury" })
		{
			Make<InjuryIconUI>(panel.transform, injury);
		}
		Make<Image>(panel.transform, "LevelUpIcon").gameObject.AddComponent<PlayerStatsUiLevelUpIcon>();
		EnemyHoverDetailsUi details = Make<EnemyHoverDetailsUi>(panel.transform, "HoverStatsUi");
		Transform hover = details.transform;
		// The trait row is made unparented and held as the template for trait list items.
		details.ListItemPrefabTrait = Make<TextMeshProUGUI>(null, "TraitItem").gameObject;
		details.ListItemPrefabTrait.AddComponent<TextWithTooltip>();
		foreach (string stat in new[] { "Health", "Attack", "Accuracy", "Mending", "Defense", "Crit", "Evasion", "Movement", "Speed" })
		{
			// This makes nine tooltips named after their stats, for example HealthTextTooltip.
			Make<UiElementWithTooltip>(hover, stat + "TextTooltip");
		}
		foreach (string list in new[] { "ResistancesText", "VulnerabilitiesText", "ImmunitiesText", "RestedText" })
		{
			Make<TextMeshProUGUI>(hover, list).gameObject.AddComponent<TextWithTooltip>();
		}
		return panel;
	}

	/// <summary>The pointer entering or leaving a stats panel, as its prefab's event trigger calls it.</summary>
	public class HoversStatsPanel : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
	{
		public void OnPointerEnter(PointerEventData eventData) => GetComponent<PlayerStatsUI>().OnOver();
		public void OnPointerExit(PointerEventData eventData) => GetComponent<PlayerStatsUI>().OnOff();
	}

	/// <summary>
	/// Turn order slots and round dividers share this build. The Animator goes in the slot's Anim
	/// field, and AnimCallbackHelper lets DropOff remove the slot's parent.
	/// </summary>
	static GameObject TurnOrderSlot(string name)
	{
		GameObject slot = new GameObject(name);
		TurnOrderSlotUI ui = slot.AddComponent<TurnOrderSlotUI>();
		ui.CanvasGroup = slot.AddComponent<CanvasGroup>();
		SerializedField(ui, "Anim", slot.AddComponent<Animator>());
		slot.AddComponent<AnimCallbackHelper>();
		Make<TioPortraits>(slot.transform, "TioPortrait");
		return slot;
	}

	/// <summary>The banner reads its text from its first child.</summary>
	static GameObject Banner(string name)
	{
		GameObject banner = new GameObject(name);
		banner.AddComponent<DestroyThis>().DestroyTime = 2;
		Make<TextMeshProUGUI>(banner.transform, "Text");
		return banner;
	}

	static GameObject Pointer(string name)
	{
		GameObject pointer = new GameObject(name);
		// The pointer's only child is an Arrow with an Animator.
		Make<Animator>(pointer.transform, "Arrow");
		return pointer;
	}

	/// <summary>
	/// Builds the skeleton every unit shares: a Render child holding the animated character sprite
	/// and named anchor objects, plus four default effect prefabs.
	/// </summary>
	static T UnitPrefab<T>(string name) where T : BaseUnitStageObject
	{
		GameObject unit = new GameObject(name);
		T stage = unit.AddComponent<T>();
		// A unit walks from cell to cell (at 0 it would jump, and its walk would never end).
		stage.MovementSpeed = 300;
		// Four effect slots, each a separate unparented object with an Animator on its Effect
		// child. Enemies replace slots 0 and 1 in RegisterCombat.
		stage.EffectPrefabs = new GameObject[4];
		for (int i = 0; i < stage.EffectPrefabs.Length; i++)
		{
			stage.EffectPrefabs[i] = Make<Animator>(Empty(null, "Effect" + i).transform, "Effect").transform.parent.gameObject;
		}
		Transform render = Empty(unit.transform, "Render").transform;
		GameObject character = Make<SpriteRenderer>(render, "character").gameObject;
		character.AddComponent<Animator>();
		// This is the CharacterAnimationHandler that the shooters' setup finds with
		// GetComponentInChildren to add ShootArrowAnimHelper.
		character.AddComponent<CharacterAnimationHandler>();
		Transform blood = Empty(character.transform, "bloodCenter").transform;
		// Three empty blood points, piercing, blunt and slash, under bloodCenter on the sprite.
		foreach (string kind in new[] { "piercing", "blunt", "slash" })
		{
			Empty(blood, kind);
		}
		// What some classes find on their sprite: the Pugilist's instinct, the Balladeer's auras, a thrower's hand.
		foreach (string part in new[] { "Instinct", "hand", "thrownPosition" })
		{
			Empty(character.transform, part);
		}
		Make<SpriteRenderer>(character.transform, "Destruction");
		Make<SpriteRenderer>(character.transform, "Preservation");
		Make<SpriteRenderer>(render, "feetCircle");
		foreach (string part in new[] { "Feet", "centerOfCharacter", "head", "Light", "SpeechBubble", "Trigger" })
		{
			Empty(render, part);
		}
		return stage;
	}

	/// <summary>
	/// Builds the combat UI under the canvas, the two sides and the hex grid, and returns the turn
	/// order bar. The canvas must already have a WorldInfo child, which WorldMapCombat makes before
	/// calling this.
	/// </summary>
	static TurnOrderUI CombatScene(GameObject canvas)
	{
		canvas.transform.Find("WorldInfo").gameObject.AddComponent<CanvasGroup>();
		// The skill bar's slots stand before it wakes.
		GameObject combatUi = Make<CanvasGroup>(canvas.transform, "CombatUI").gameObject;
		combatUi.tag = "CombatUI";
		GameObject skillbar = Make<CanvasGroup>(combatUi.transform, "Skillbar").gameObject;
		foreach (string highlight in new[] { "AbilityHighlight", "AbilityHighlightSmall", "AbilitySelect" })
		{
			Make<Image>(skillbar.transform, highlight);
		}
		// Twelve slots, Ability0 to Ability11, all sharing one tooltip object that is loaded once.
		SkillUI[] skills = new SkillUI[12];
		GameObject tooltip = Loader.Instance.LoadAsset("SkillUI.ObjectToShowHide");
		for (int i = 0; i < skills.Length; i++)
		{
			skills[i] = Make<Image>(skillbar.transform, "Ability" + i).gameObject.AddComponent<SkillUI>();
			skills[i].ObjectToShowHide = tooltip;
		}
		Empty(canvas.transform, "UiTooltip").tag = "UiTooltip";
		SkillbarUI bar = skillbar.AddComponent<SkillbarUI>();
		SerializedField(bar, "Skills", skills);
		// The bar's prompt sits under it, so that it hides with the bar.
		GameObject infoBar = Empty(skillbar.transform, "InfoBar");
		SerializedField(bar, "InfoBarBG", Make<Image>(infoBar.transform, "InfoBarBG").transform);
		SerializedField(bar, "InfoBarText", Make<TextMeshProUGUI>(infoBar.transform, "InfoBarText"));
		// The one turn order bar, which the combat engine and the target panel point at.
		TurnOrderUI turnOrder = Make<TurnOrderUI>(canvas.transform, "TurnOrder");
		turnOrder.tag = "TurnOrder";
		SerializedField(turnOrder, "SlotPrefab", Loader.Instance.LoadAsset("TurnOrderUI.SlotPrefab"));
		SerializedField(turnOrder, "RoundDividerPrefab", Loader.Instance.LoadAsset("TurnOrderUI.RoundDividerPrefab"));
		// The reinforcements' count hides with its animator once no foes are to come.
		Animator reinforcements = Make<Animator>(turnOrder.transform, "ReinforcementsAnimator");
		SerializedField(turnOrder, "ReinforcementsAnimator", reinforcements);
		TextMeshProUGUI count = Make<TextMeshProUGUI>(reinforcements.transform, "Reinforcements");
		count.gameObject.AddComponent<UiElementWithTooltip>();
		SerializedField(turnOrder, "Reinforcements", count);
		GameObject target = Empty(canvas.transform, "TargetStats");
		target.tag = "TargetStatsUI";
		Make<TextMeshProUGUI>(target.transform, "HealthText");
		Make<TextMeshProUGUI>(target.transform, "CharacterName");
		Transform info = Empty(target.transform, "Info").transform;
		Make<TextMeshProUGUI>(info, "Defense");
		Make<TextMeshProUGUI>(info, "ChanceToHit");
		// The target panel points at the same turn order bar that this method returns.
		SerializedField(target.AddComponent<TargetStatsUI>(), "TurnOrderUi", turnOrder);
		Transform other = Empty(canvas.transform, "CombatUIOther").transform;
		// With a canvas named Canvas, this is the object that PlayerTeamStatsUI's default parent
		// path finds.
		Make<PlayerTeamStatsUI>(other, "PlayerTeamStats").gameObject.AddComponent<CanvasGroup>();
		Make<EnemyTeamStatsUI>(other, "EnemyTeamStats").gameObject.AddComponent<CanvasGroup>();
		Empty(canvas.transform, "HealthBarOverlays").tag = "HealthBarOverlays";
		ObjectiveTrackerUi tracker = Make<ObjectiveTrackerUi>(canvas.transform, "ObjectiveTracker");
		tracker.tag = "ObjectiveTracker";
		Placeholders(tracker.gameObject, "QuestTitle");
		GameObject players = new GameObject("Players");
		// Player number 0 is the party and player number 1 is the enemies' AI.
		Make<Player>(players.transform, "Player").PlayerNumber = 0;
		Make<TioAiFlow>(players.transform, "Enemies").PlayerNumber = 1;
		// The hex grid: rows of 9 odd-row-shifted cells; Cells[19] (row 2, column 1) is the top-left corner of a tile's
		// combat area.
		GameObject grid = new GameObject("CellGrid");
		CellGrid cellGrid = grid.AddComponent<CellGrid>();
		cellGrid.PlayersParent = players.transform;
		cellGrid.PushPullArrowRightPrefab = Loader.Instance.LoadAsset("CellGrid.PushPullArrowRightPrefab");
		cellGrid.PushPullArrowUpRightPrefab = Loader.Instance.LoadAsset("CellGrid.PushPullArrowUpRightPrefab");
		cellGrid.PushPullArrowDownRightPrefab = Loader.Instance.LoadAsset("CellGrid.PushPullArrowDownRightPrefab");
		grid.AddComponent<TioUnitDeploymentGenerator>().CellsParent = grid.transform;
		// Twelve rows of nine make 108 cells.
		for (int row = 0; row < 12; row++)
		{
			for (int col = 0; col < 9; col++)
			{
				// The name is what the debug keys' ray-cast takes for a cell.
				MyHexagon cell = Make<MyHexagon>(grid.transform, "Hexagon");
				cell.OffsetCoord = new Vector2(col, row);
				cell.HexGridType = HexGridType.odd_r;
				cell.MovementCost = 1;
				// Odd rows shift half a step right. Example: row 1, column 2 sits at (2*134 + 67,
				// -75) = (335, -75).
				cell.transform.localPosition = new Vector3(col * 134 + (row % 2 == 1 ? 67 : 0), -row * 75, 0);
				PolygonCollider2D hit = cell.gameObject.AddComponent<PolygonCollider2D>();
				// Trigger colliders, so that combat-area triggers reach MyHexagon's
				// OnTriggerEnter2D. The points outline a hexagon with a point at top and bottom,
				// 52 wide and 60 tall.
				hit.isTrigger = true;
				hit.points = new[] { new Vector2(0, 30), new Vector2(26, 15), new Vector2(26, -15), new Vector2(0, -30), new Vector2(-26, -15), new Vector2(-26, 15) };
			}
		}
		return turnOrder;
	}

	/// <summary>The combat engine as the world map holds it, idle until a fight starts there: the pause menu's save check
	/// and Customize and the console's debugCombat read it.</summary>
	static void WorldMapCombat(Canvas canvas)
	{
		// WorldInfo must exist before CombatScene, which looks it up on the canvas.
		Empty(canvas.transform, "WorldInfo");
		Make<SpriteRenderer>(Empty(null, "Lighting").transform, "PlayerTurnLight");
		TurnOrderUI turnOrder = CombatScene(canvas.gameObject);
		GameObject units = Empty(null, "Units");
		units.tag = "Units";
		// CombatScene has just created the CellGrid, so the Find here succeeds.
		GameObject.Find("CellGrid").GetComponent<TioUnitDeploymentGenerator>().UnitsParent = units.transform;
		GameObject systems = Empty(null, "Systems");
		systems.tag = "Systems";
		systems.AddComponent<CombatEngine>();
		// CombatEngine and CombatEngineTIO sit together on the one Systems object, and the TIO
		// engine gets the turn order bar returned above.
		CombatEngineTIO combat = systems.AddComponent<CombatEngineTIO>();
		combat.TurnOrderUI = turnOrder;
		combat.CombatUi = canvas.transform.Find("CombatUI");
	}
}
