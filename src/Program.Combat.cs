// The start's piece for combat.
using System;
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class Program
{
	/// <summary>Registers this part's scenes and prefabs.</summary>
	static void RegisterCombat()
	{
		// The units: a player class's prefab, and one for each enemy the data holds.
		foreach (string name in new[] { "Guardian", "Pyrolancer", "Stormcaller", "Pugilist", "Valkyrie", "Huntress", "Icebinder", "Balladeer" })
		{
			EngineHost.RegisterPrefab("Prefabs/CharacterClasses/" + name + "/" + name + ".prefab", () => UnitPrefab<BaseUnitStageObject>(name).gameObject);
		}
		foreach (string folder in Directory.GetDirectories(Path.Combine(Application.streamingAssetsPath, "Data", "Actors", "Enemies")))
		{
			string name = Path.GetFileName(folder);
			EngineHost.RegisterPrefab("Prefabs/Enemies/" + name + "/" + name + ".prefab", () =>
			{
				BaseEnemyStageObject enemy = UnitPrefab<BaseEnemyStageObject>(name);
				enemy.EnemyId = Enum.Parse<EnemyIds>(name);
				return enemy.gameObject;
			});
		}
		// The screens and markers as a fight opens: health overlays, the stats panels, their status texts, the round
		// text and the line-of-sight markers.
		EngineHost.RegisterPrefab("Prefabs/UI/Combat/HealthOverlay.prefab", () => new GameObject("HealthOverlay").AddComponent<PlayerHealthbarOverlay>().gameObject);
		EngineHost.RegisterPrefab("Prefabs/UI/Combat/PlayerStats.prefab", () => StatsPanel<PlayerStatsUI>("PlayerStats"));
		EngineHost.RegisterPrefab("Prefabs/UI/Combat/EnemyStats.prefab", () => StatsPanel<EnemyStatsUI>("EnemyStats"));
		foreach (string text in new[] { StatusText.STATUS_TEXT_PREFAB, StatusText.COMBAT_DMG_TEXT_PREFAB, StatusText.CRIT_TXT_PREFAB })
		{
			EngineHost.RegisterPrefab(text, () =>
			{
				GameObject status = new GameObject(Path.GetFileNameWithoutExtension(text));
				status.AddComponent<StatusText>();
				Node<TextMeshProUGUI>(status.transform, "Text");
				return status;
			});
		}
		EngineHost.RegisterPrefab("Prefabs/Combat/GeneralEffects/NewRoundText/RoundText.prefab", () => Banner("RoundText"));
		foreach (string marker in new[] { "PartialLineOfSight", "NoLineOfSight", "HalfDamage" })
		{
			EngineHost.RegisterPrefab("Prefabs/Combat/HexPrefabs/" + marker + ".prefab", () => new GameObject(marker).AddComponent<PartialLoSBlockedCell>().gameObject);
		}
		// The marker of reinforcements on their way.
		EngineHost.RegisterPrefab("Prefabs/Dungeons/CommonProps/_Hazards/approachingEnemyWarning/approachingEnemyWarning.prefab", () => new GameObject("approachingEnemyWarning").AddComponent<ReinforcementTileHazard>().gameObject);
		// Deployment: its hints; the start key (Confirm Action) ends it.
		EngineHost.RegisterPrefab("Prefabs/UI/Dungeon/Combat/DeploymentUi.prefab", () =>
		{
			GameObject deployment = new GameObject("DeploymentUi");
			deployment.AddComponent<DeploymentPhaseUI>();
			HintBar(deployment);
			return deployment;
		});
		// The prefabs that the dungeon's systems hold (registered under their fields' names): the off-screen pointers
		// and the banners of an ambush and of the fight's start.
		EngineHost.RegisterPrefab("TioDungeons.CharacterPointerAllyPrefab", () => Pointer("CharacterPointerAlly"));
		EngineHost.RegisterPrefab("TioDungeons.CharacterPointerEnemyPrefab", () => Pointer("CharacterPointerEnemy"));
		EngineHost.RegisterPrefab("TioDungeons.AmbushAnimPrefab", () =>
		{
			GameObject ambush = Banner("AmbushAnim");
			Node<TextMeshProUGUI>(ambush.transform.GetChild(0), "Ambush").text = "AMBUSH!";
			Node<TextMeshProUGUI>(ambush.transform.GetChild(0), "BeenAmbushed").text = "AMBUSHED!";
			return ambush;
		});
		EngineHost.RegisterPrefab("TioDungeons.StartOfCombatAnimPrefab", () => Banner("StartOfCombatAnim"));
		EngineHost.RegisterPrefab("CombatEngineTIO.DeathBloodSpray", () => Banner("DeathBloodSpray"));
		EngineHost.RegisterPrefab("SkillUI.ObjectToShowHide", () => new GameObject("AbilityToolTip").AddComponent<ShowHideOnMouseOverObjBase>().gameObject);
		EngineHost.RegisterPrefab("TurnOrderUI.SlotPrefab", () => TurnOrderSlot("TurnOrderSlot"));
		EngineHost.RegisterPrefab("TurnOrderUI.RoundDividerPrefab", () => TurnOrderSlot("RoundDivider"));
	}

	/// <summary>The dungeon's systems: the combat engine's UI root and the prefabs the dungeon holds for a fight.</summary>
	static void CombatSystems(GameObject systems, GameObject canvas)
	{
		CombatEngineTIO combat = systems.GetComponent<CombatEngineTIO>();
		combat.CombatUi = canvas.transform.Find("CombatUI");
		combat.OverlayMaterial = new Material();
		Serialized<CombatEngineTIO>(combat, "DeathBloodSpray", Loader.Instance.LoadAsset("CombatEngineTIO.DeathBloodSpray"));
		// The units that deployment places on the grid stand under the Units object.
		GameObject.Find("CellGrid").GetComponent<TioUnitDeploymentGenerator>().UnitsParent = GameObject.FindGameObjectWithTag("Units").transform;
		TioDungeons dungeons = systems.GetComponent<TioDungeons>();
		dungeons.CharacterPointerAllyPrefab = Loader.Instance.LoadAsset("TioDungeons.CharacterPointerAllyPrefab");
		dungeons.CharacterPointerEnemyPrefab = Loader.Instance.LoadAsset("TioDungeons.CharacterPointerEnemyPrefab");
		dungeons.AmbushAnimPrefab = Loader.Instance.LoadAsset("TioDungeons.AmbushAnimPrefab");
		dungeons.StartOfCombatAnimPrefab = Loader.Instance.LoadAsset("TioDungeons.StartOfCombatAnimPrefab");
	}

	/// <summary>A stats panel of one unit: the name, the injury icons, the level-up icon and the hover details, each
	/// under the name of the field the panel holds it in.</summary>
	static GameObject StatsPanel<T>(string name) where T : PlayerStatsUI
	{
		GameObject panel = new GameObject(name);
		panel.AddComponent<T>();
		Node<TextMeshProUGUI>(panel.transform, "CharacterName");
		foreach (string injury in new[] { "HeadInjury", "TorsoInjury", "LegInjury", "ArmInjury" })
		{
			Node<InjuryIconUI>(panel.transform, injury);
		}
		Node<Image>(panel.transform, "LevelUpIcon").gameObject.AddComponent<PlayerStatsUiLevelUpIcon>();
		Transform hover = Node<EnemyHoverDetailsUi>(panel.transform, "HoverStatsUi").transform;
		foreach (string stat in new[] { "Health", "Attack", "Accuracy", "Mending", "Defense", "Crit", "Evasion", "Movement", "Speed" })
		{
			Node<UiElementWithTooltip>(hover, stat + "TextTooltip");
		}
		foreach (string list in new[] { "ResistancesText", "VulnerabilitiesText", "ImmunitiesText", "RestedText" })
		{
			Node<TextMeshProUGUI>(hover, list).gameObject.AddComponent<TextWithTooltip>();
		}
		return panel;
	}

	/// <summary>A slot of the turn order bar (or the divider between rounds): its group fades it, its portrait shows a
	/// party member's face.</summary>
	static GameObject TurnOrderSlot(string name)
	{
		GameObject slot = new GameObject(name);
		slot.AddComponent<TurnOrderSlotUI>().CanvasGroup = slot.AddComponent<CanvasGroup>();
		Node<TioPortraits>(slot.transform, "TioPortrait");
		return slot;
	}

	/// <summary>A banner that shows its text (its first child) for two seconds and goes.</summary>
	static GameObject Banner(string name)
	{
		GameObject banner = new GameObject(name);
		banner.AddComponent<DestroyThis>().DestroyTime = 2;
		Node<TextMeshProUGUI>(banner.transform, "Text");
		return banner;
	}

	/// <summary>An off-screen pointer at a unit, with the blinking arrow.</summary>
	static GameObject Pointer(string name)
	{
		GameObject pointer = new GameObject(name);
		Node<Animator>(pointer.transform, "Arrow");
		return pointer;
	}

	/// <summary>A unit on the stage: its render with the animated character sprite (blood points and class parts under it), the feet,
	/// the shadow, the centre and head, the light, the speech bubble and the mouse-over trigger.</summary>
	static T UnitPrefab<T>(string name) where T : BaseUnitStageObject
	{
		GameObject unit = new GameObject(name);
		T stage = unit.AddComponent<T>();
		// A unit walks from cell to cell (at 0 it would jump, and its walk would never end).
		stage.MovementSpeed = 300;
		// The effect a unit throws (a scout's knife).
		stage.EffectPrefabs = new[] { new GameObject("Effect") };
		Transform render = Node(unit.transform, "Render").transform;
		GameObject character = Node<SpriteRenderer>(render, "character").gameObject;
		character.AddComponent<Animator>();
		character.AddComponent<CharacterAnimationHandler>();
		Transform blood = Node(character.transform, "bloodCenter").transform;
		foreach (string kind in new[] { "piercing", "blunt", "slash" })
		{
			Node(blood, kind);
		}
		// What some classes find on their sprite: the Pugilist's instinct, the Balladeer's auras, a thrower's hand.
		foreach (string part in new[] { "Instinct", "hand", "thrownPosition" })
		{
			Node(character.transform, part);
		}
		Node<SpriteRenderer>(character.transform, "Destruction");
		Node<SpriteRenderer>(character.transform, "Preservation");
		Node<SpriteRenderer>(render, "feetCircle");
		foreach (string part in new[] { "Feet", "centerOfCharacter", "head", "Light", "SpeechBubble", "Trigger" })
		{
			Node(render, part);
		}
		return stage;
	}

	/// <summary>A blank child.</summary>
	static GameObject Node(Transform parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent, false);
		return go;
	}

	/// <summary>A child carrying one component.</summary>
	static T Node<T>(Transform parent, string name) where T : Component
	{
		return Node(parent, name).AddComponent<T>();
	}

	/// <summary>The Dungeon scene's fight: the combat screens, the players and the hex grid; the turn order bar that the combat engine points at.</summary>
	static TurnOrderUI CombatScene(GameObject canvas)
	{
		// The world info fades out while the fight is on.
		canvas.transform.Find("WorldInfo").gameObject.AddComponent<CanvasGroup>();
		// The skill bar: its highlights and twelve ability slots, in place before it wakes.
		GameObject combatUi = Node<CanvasGroup>(canvas.transform, "CombatUI").gameObject;
		combatUi.tag = "CombatUI";
		GameObject skillbar = Node<CanvasGroup>(combatUi.transform, "Skillbar").gameObject;
		foreach (string highlight in new[] { "AbilityHighlight", "AbilityHighlightSmall", "AbilitySelect" })
		{
			Node<Image>(skillbar.transform, highlight);
		}
		SkillUI[] skills = new SkillUI[12];
		GameObject tooltip = Loader.Instance.LoadAsset("SkillUI.ObjectToShowHide");
		for (int i = 0; i < skills.Length; i++)
		{
			skills[i] = Node<Image>(skillbar.transform, "Ability" + i).gameObject.AddComponent<SkillUI>();
			skills[i].ObjectToShowHide = tooltip;
		}
		// The layer the abilities' tooltips go on.
		Node(canvas.transform, "UiTooltip").tag = "UiTooltip";
		Serialized<SkillbarBase>(skillbar.AddComponent<SkillbarUI>(), "Skills", skills);
		// The one turn order bar, which the combat engine and the target panel point at.
		TurnOrderUI turnOrder = Node<TurnOrderUI>(canvas.transform, "TurnOrder");
		turnOrder.tag = "TurnOrder";
		Serialized<TurnOrderUI>(turnOrder, "SlotPrefab", Loader.Instance.LoadAsset("TurnOrderUI.SlotPrefab"));
		Serialized<TurnOrderUI>(turnOrder, "RoundDividerPrefab", Loader.Instance.LoadAsset("TurnOrderUI.RoundDividerPrefab"));
		Node<TextMeshProUGUI>(turnOrder.transform, "Reinforcements").gameObject.AddComponent<UiElementWithTooltip>();
		GameObject target = Node(canvas.transform, "TargetStats");
		target.tag = "TargetStatsUI";
		Node<TextMeshProUGUI>(target.transform, "HealthText");
		Node<TextMeshProUGUI>(target.transform, "CharacterName");
		Transform info = Node(target.transform, "Info").transform;
		Node<TextMeshProUGUI>(info, "Defense");
		Node<TextMeshProUGUI>(info, "ChanceToHit");
		Serialized<TargetStatsUI>(target.AddComponent<TargetStatsUI>(), "TurnOrderUi", turnOrder);
		Transform other = Node(canvas.transform, "CombatUIOther").transform;
		Node<PlayerTeamStatsUI>(other, "PlayerTeamStats").gameObject.AddComponent<CanvasGroup>();
		Node<EnemyTeamStatsUI>(other, "EnemyTeamStats").gameObject.AddComponent<CanvasGroup>();
		Node(canvas.transform, "HealthBarOverlays").tag = "HealthBarOverlays";
		ObjectiveTrackerUi tracker = Node<ObjectiveTrackerUi>(canvas.transform, "ObjectiveTracker");
		tracker.tag = "ObjectiveTracker";
		Placeholders(tracker.gameObject, "QuestTitle");
		// The fight's players (the party, then the enemies' AI), outside the grid.
		GameObject players = new GameObject("Players");
		Node<Player>(players.transform, "Player").PlayerNumber = 0;
		Node<TioAiFlow>(players.transform, "Enemies").PlayerNumber = 1;
		// The hex grid: rows of 9 odd-row-shifted cells; Cells[19] (row 2, column 1) is the top-left corner of a tile's
		// combat area.
		GameObject grid = new GameObject("CellGrid");
		grid.AddComponent<CellGrid>().PlayersParent = players.transform;
		grid.AddComponent<TioUnitDeploymentGenerator>().CellsParent = grid.transform;
		for (int row = 0; row < 12; row++)
		{
			for (int col = 0; col < 9; col++)
			{
				MyHexagon cell = Node<MyHexagon>(grid.transform, "Hex" + col + "_" + row);
				cell.OffsetCoord = new Vector2(col, row);
				cell.HexGridType = HexGridType.odd_r;
				cell.MovementCost = 1;
				cell.transform.localPosition = new Vector3(col * 134 + (row % 2 == 1 ? 67 : 0), -row * 75, 0);
				PolygonCollider2D hit = cell.gameObject.AddComponent<PolygonCollider2D>();
				hit.isTrigger = true;
				hit.points = new[] { new Vector2(0, 30), new Vector2(26, 15), new Vector2(26, -15), new Vector2(0, -30), new Vector2(-26, -15), new Vector2(-26, 15) };
			}
		}
		return turnOrder;
	}

	/// <summary>Sets a private serialized field, as the editor wired it, on a component of the class that declares it.</summary>
	static void Serialized<T>(T component, string field, object value) where T : Component
	{
		typeof(T).GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(component, value);
	}
}
