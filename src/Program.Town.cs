// The start's piece for the towns and the company.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class Program
{
	/// <summary>Registers this part's scenes and prefabs.</summary>
	static void RegisterTown()
	{
		EngineHost.RegisterPrefab("Prefabs/UI/City/TownHubScreen.prefab", TownHubScreen);
		EngineHost.RegisterPrefab("Prefabs/UI/City/InTownHubScreen.prefab", InTownHubScreen);
	}

	/// <summary>The town prefabs that the world map's canvas and the Global prefab's city viewer hold.</summary>
	static void TownPrefabs(WorldMapCanvasUi mapUi)
	{
		Field(mapUi, "TownHubScreenPrefab", Prefab("Prefabs/UI/City/TownHubScreen.prefab"));
	}

	static void TownPrefabs(CityViewerController viewer)
	{
		Field(viewer, "InsideTownHubScreenPrefab", Prefab("Prefabs/UI/City/InTownHubScreen.prefab"));
	}

	/// <summary>The town's overview pop-up on the world map: its texts, rows, meters and buttons.</summary>
	static GameObject TownHubScreen()
	{
		GameObject go = new GameObject("TownHubScreen");
		TownHubScreen screen = go.AddComponent<TownHubScreen>();
		screen.Status = Row(go, "Status");
		screen.RulingHouse = Row(go, "RulingHouse");
		screen.Ruler = Row(go, "Ruler");
		screen.Location = Row(go, "Location");
		screen.Religion = Row(go, "Religion");
		screen.Culture = Row(go, "Culture");
		screen.MainExport = Row(go, "MainExport");
		screen.KnownFor = Row(go, "KnownFor");
		screen.CommonClasses = Row(go, "CommonClasses");
		Field(screen, "HouseMeter", Meter(go, "HouseMeter"));
		Field(screen, "CitizenMeter", Meter(go, "CitizenMeter"));
		Field(screen, "EventIconsLinkText", Child<LinkText>(go, "EventIconsLinkText"));
		screen.EnterCityButton = Button<TownHubScreen>(go, "EnterCityButton", s => s.OnEnterCityButtonClicked());
		Child<TextMeshProUGUI>(screen.EnterCityButton.gameObject, "Text");
		screen.CloseButton = Button<TownHubScreen>(go, "CloseButton", s => s.OnClosePressed());
		screen.DetailsButton = Button<TownHubScreen>(go, "DetailsButton", s => s.OnHistoryButton());
		Child<TextMeshProUGUI>(screen.DetailsButton.gameObject, "Text");
		return go;
	}

	/// <summary>The hub inside a town: a button for each of its screens and the way back out to the map.</summary>
	static GameObject InTownHubScreen()
	{
		GameObject go = new GameObject("InTownHubScreen");
		InTownHubScreen screen = go.AddComponent<InTownHubScreen>();
		screen.CityAnimator = go.AddComponent<Animator>();
		Button<InTownHubScreen>(go, "TavernButton", s => s.OnTavernButtonClicked());
		Button<InTownHubScreen>(go, "MerchantButton", s => s.OnMerchantButtonClicked());
		Button<InTownHubScreen>(go, "ContractsButton", s => s.OnContractsButtonClicked());
		Button<InTownHubScreen>(go, "BountyButton", s => s.OnBountyButtonClicked());
		Button<InTownHubScreen>(go, "ExitButton", s => CityViewerController.Instance.ExitCity());
		return go;
	}

	// ---------- helpers of this piece ----------
	/// <summary>A prefab through the asset bundle, as the game loads its own.</summary>
	static GameObject Prefab(string path)
	{
		return AssetBundle.LoadFromFile(Path.Combine(Application.streamingAssetsPath, "global")).LoadAsset<GameObject>(path);
	}

	/// <summary>A child object carrying a component.</summary>
	static T Child<T>(GameObject parent, string name) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		return go.AddComponent<T>();
	}

	/// <summary>A label-and-value row with its two texts.</summary>
	static LabelAndValueButton Row(GameObject parent, string name)
	{
		LabelAndValueButton row = Child<LabelAndValueButton>(parent, name);
		row.Label = Child<TextMeshProUGUI>(row.gameObject, "Label");
		row.Value = Child<TextMeshProUGUI>(row.gameObject, "Value");
		return row;
	}

	/// <summary>A meter with its fill and label.</summary>
	static TioMeter Meter(GameObject parent, string name)
	{
		TioMeter meter = Child<TioMeter>(parent, name);
		meter.Fill = Child<Image>(meter.gameObject, "Fill");
		meter.Label = Child<TextMeshProUGUI>(meter.gameObject, "Label");
		return meter;
	}

	/// <summary>A button child whose click, like the editor's click listener, calls the handler on the nearest T
	/// above it, found when the button wakes, so that a clone of a prefab calls its own copy.</summary>
	static Button Button<T>(GameObject parent, string name, Action<T> handler) where T : Component
	{
		Button button = Child<Button>(parent, name);
		button.gameObject.AddComponent<Click<T>>().Handler = ClickHandlers.Count;
		ClickHandlers.Add(c => handler((T)c));
		return button;
	}

	static readonly List<Action<Component>> ClickHandlers = new List<Action<Component>>();

	public class Click<T> : MonoBehaviour where T : Component
	{
		public int Handler;

		void Awake()
		{
			T target = GetComponentInParent<T>();
			Action<Component> handler = ClickHandlers[Handler];
			GetComponent<Button>().onClick.AddListener(() => handler(target));
		}
	}

	/// <summary>Sets a serialized field that the editor wired and the class keeps private.</summary>
	static void Field(Component target, string field, object value)
	{
		Type type = target.GetType();
		while (type.GetField(field, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance) == null)
		{
			type = type.BaseType;
		}
		type.GetField(field, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).SetValue(target, value);
	}
}
