/*
 * Loads a fixed table of enemy and character-class prefabs into a dictionary keyed by name, then
 * uses it to spawn NPCs and run NPC events. Awake starts a coroutine that loads one prefab per
 * frame and sets DoneLoadingNpcs once every entry is stored. StartNpcEvent starts a second
 * coroutine that waits for the dungeon time animation, for that flag and for dialogue animation.
 * It then replaces CurrentEvent with a fresh BasicEvent under the dungeon floor and, unless told
 * to skip it, starts its encounter. Other code reaches the component through the lazily found
 * Instance and clones prefabs by key with CreateNpc.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TIO.Quests;
using UnityEngine;

/// <summary>
/// Meant to be reached through Instance, which caches the first NpcEventManager that
/// FindObjectOfType returns.
/// </summary>
public class NpcEventManager : MonoBehaviour
{
	/// <summary>
	/// Maps a name key to a loaded prefab. It fills over many frames after Awake, so a lookup made
	/// before DoneLoadingNpcs is true may find no entry for a key that is loaded later.
	/// </summary>
	public Dictionary<string, GameObject> NpcPrefabs = new Dictionary<string, GameObject>();
	/// <summary>
	/// Backing cache for Instance; it is filled on first access, not in Awake.
	/// </summary>
	private static NpcEventManager _instance;
	/// <summary>
	/// The one live BasicEvent. WaitForSetupToStartEvent destroys it and replaces it each time an
	/// event starts, so it is null until the first event and holds whichever event was created
	/// last.
	/// </summary>
	public BasicEvent CurrentEvent;
	/// <summary>
	/// Set only at the end of _loadNpcPrefabs; WaitForSetupToStartEvent polls it each frame before
	/// building an event.
	/// </summary>
	private bool DoneLoadingNpcs;
	/// <summary>
	/// One-shot switch: when set, the next event is created without StartEncounter, and the flag is
	/// cleared again at that point.
	/// </summary>
	public bool ForceDontDoEncounter;
	public static NpcEventManager Instance
	{
		get
		{
			// Unity's overloaded == also treats a destroyed component as null, so a destroyed
			// cached instance triggers a fresh scene search. If no NpcEventManager is in the
			// scene, Instance returns null.
			if (_instance == null)
			{
				_instance = (FindObjectOfType(typeof(NpcEventManager)) as NpcEventManager);
			}
			return _instance;
		}
	}

	private void Awake()
	{
		// Loading runs as a coroutine on this component, so it advances one step per frame
		// starting after Awake instead of blocking scene start.
		StartCoroutine(_loadNpcPrefabs());
	}

	/// <summary>
	/// Stores each prefab from Loader under a fixed key, yielding a frame after every load, and
	/// raises DoneLoadingNpcs after the last one.
	/// </summary>
	private IEnumerator _loadNpcPrefabs()
	{
		// The key is the name callers pass to CreateNpc, without any '*'. Assigning through the
		// indexer replaces a value already stored under the same key instead of throwing, as Add
		// would.
		NpcPrefabs["CorruptedBrightmane"] = Loader.Instance.LoadAsset("Prefabs/Enemies/CorruptedBrightmane/CorruptedBrightmane.prefab", BundleEnum.Enemies);
		// Waiting one frame after each load spreads the work so that no single frame has to load
		// the whole table.
		yield return null;
		NpcPrefabs["DiseasedBrightmane"] = Loader.Instance.LoadAsset("Prefabs/Enemies/DiseasedBrightmane/DiseasedBrightmane.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["CorruptedCharion"] = Loader.Instance.LoadAsset("Prefabs/Enemies/Beasts/CorruptedCharion/CorruptedCharion.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["DiseasedCharion"] = Loader.Instance.LoadAsset("Prefabs/Enemies/Beasts/DiseasedCharion/DiseasedCharion.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["DiseasedHoarwulf"] = Loader.Instance.LoadAsset("Prefabs/Enemies/Beasts/DiseasedHoarwulf/DiseasedHoarwulf.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["CorruptedHoarwulf"] = Loader.Instance.LoadAsset("Prefabs/Enemies/Beasts/CorruptedHoarwulf/CorruptedHoarwulf.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["CorruptedNullbeast"] = Loader.Instance.LoadAsset("Prefabs/Enemies/CorruptedNullbeast/CorruptedNullbeast.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["DiseasedNullbeast"] = Loader.Instance.LoadAsset("Prefabs/Enemies/DiseasedNullbeast/DiseasedNullbeast.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["CorruptedWealdere"] = Loader.Instance.LoadAsset("Prefabs/Enemies/Beasts/CorruptedWealdere/CorruptedWealdere.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["DiseasedWealdere"] = Loader.Instance.LoadAsset("Prefabs/Enemies/Beasts/DiseasedWealdere/DiseasedWealdere.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["Woodsman"] = Loader.Instance.LoadAsset("Prefabs/Enemies/Woodsman/Woodsman.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["HardenedWretch"] = Loader.Instance.LoadAsset("Prefabs/Enemies/HardenedWretch/HardenedWretch.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["CorruptedWretch"] = Loader.Instance.LoadAsset("Prefabs/Enemies/CorruptedWretch/CorruptedWretch.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["BlightedWretch"] = Loader.Instance.LoadAsset("Prefabs/Enemies/BlightedWretch/BlightedWretch.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["BlightedOverlord"] = Loader.Instance.LoadAsset("Prefabs/Enemies/BlightedOverlord/BlightedOverlord.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["HouseScout"] = Loader.Instance.LoadAsset("Prefabs/Enemies/HouseScout/HouseScout.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["HousePikeman"] = Loader.Instance.LoadAsset("Prefabs/Enemies/HousePikeman/HousePikeman.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["HouseHornblower"] = Loader.Instance.LoadAsset("Prefabs/Enemies/HouseHornblower/HouseHornblower.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["Seductress"] = Loader.Instance.LoadAsset("Prefabs/Enemies/Seductress/Seductress.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["Rageling"] = Loader.Instance.LoadAsset("Prefabs/Enemies/Rageling/Rageling.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["HedgeKnight"] = Loader.Instance.LoadAsset("Prefabs/Enemies/HedgeKnight/HedgeKnight.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["SpectralPhalanx"] = Loader.Instance.LoadAsset("Prefabs/Enemies/SpectralPhalanx/SpectralPhalanx.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["SpectralMatriarch"] = Loader.Instance.LoadAsset("Prefabs/Enemies/SpectralMatriarch/SpectralMatriarch.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["AncientFamiliar"] = Loader.Instance.LoadAsset("Prefabs/Enemies/AncientFamiliar/AncientFamiliar.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["RisenWarden"] = Loader.Instance.LoadAsset("Prefabs/Enemies/RisenWarden/RisenWarden.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["RisenSoldier"] = Loader.Instance.LoadAsset("Prefabs/Enemies/RisenSoldier/RisenSoldier.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["Hag"] = Loader.Instance.LoadAsset("Prefabs/Enemies/Hag/Hag.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["Bloodhound"] = Loader.Instance.LoadAsset("Prefabs/Enemies/Beasts/Bloodhound/Bloodhound.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["OutlawTrapper"] = Loader.Instance.LoadAsset("Prefabs/Enemies/OutlawTrapper/OutlawTrapper.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["OutlawDeadeye"] = Loader.Instance.LoadAsset("Prefabs/Enemies/OutlawDeadeye/OutlawDeadeye.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["OutlawMarauder"] = Loader.Instance.LoadAsset("Prefabs/Enemies/OutlawMarauder/OutlawMarauder.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["OutlawThug"] = Loader.Instance.LoadAsset("Prefabs/Enemies/OutlawThug/OutlawThug.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["OutlawBackstabber"] = Loader.Instance.LoadAsset("Prefabs/Enemies/OutlawBackstabber/OutlawBackstabber.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["OutlawChief"] = Loader.Instance.LoadAsset("Prefabs/Enemies/OutlawChief/OutlawChief.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["OutlawMarksman"] = Loader.Instance.LoadAsset("Prefabs/Enemies/OutlawMarksman/OutlawMarksman.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["OutlawEnforcer"] = Loader.Instance.LoadAsset("Prefabs/Enemies/OutlawEnforcer/OutlawEnforcer.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["OutlawBladedancer"] = Loader.Instance.LoadAsset("Prefabs/Enemies/OutlawBladedancer/OutlawBladedancer.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["SkeletonArcher"] = Loader.Instance.LoadAsset("Prefabs/Enemies/SkeletonArcher/SkeletonArcher.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["Skeleton"] = Loader.Instance.LoadAsset("Prefabs/Enemies/Skeleton/Skeleton.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["SoulConjurer"] = Loader.Instance.LoadAsset("Prefabs/Enemies/SoulConjurer/SoulConjurer.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["HouseCommander"] = Loader.Instance.LoadAsset("Prefabs/Enemies/HouseCommander/HouseCommander.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["DireHoarwulf"] = Loader.Instance.LoadAsset("Prefabs/Enemies/Beasts/DireHoarwulf/DireHoarwulf.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["AdultHoarwulf"] = Loader.Instance.LoadAsset("Prefabs/Enemies/Beasts/AdultHoarwulf/AdultHoarwulf.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["YoungHoarwulf"] = Loader.Instance.LoadAsset("Prefabs/Enemies/Beasts/YoungHoarwulf/YoungHoarwulf.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["RisenScourge"] = Loader.Instance.LoadAsset("Prefabs/Enemies/Risen/RisenScourge/RisenScourge.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["RisenGeneral"] = Loader.Instance.LoadAsset("Prefabs/Enemies/RisenGeneral/RisenGeneral.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["AncientWealdere"] = Loader.Instance.LoadAsset("Prefabs/Enemies/Beasts/AncientWealdere/AncientWealdere.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["BuckWealdere"] = Loader.Instance.LoadAsset("Prefabs/Enemies/Beasts/BuckWealdere/BuckWealdere.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["DoeWealdere"] = Loader.Instance.LoadAsset("Prefabs/Enemies/Beasts/DoeWealdere/DoeWealdere.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["Warhound"] = Loader.Instance.LoadAsset("Prefabs/Enemies/Beasts/Warhound/Warhound.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["CharionBehemoth"] = Loader.Instance.LoadAsset("Prefabs/Enemies/Beasts/CharionBehemoth/CharionBehemoth.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["MatureCharion"] = Loader.Instance.LoadAsset("Prefabs/Enemies/Beasts/MatureCharion/MatureCharion.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["CharionBroodling"] = Loader.Instance.LoadAsset("Prefabs/Enemies/Beasts/CharionBroodling/CharionBroodling.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["NullbeastStalker"] = Loader.Instance.LoadAsset("Prefabs/Enemies/NullbeastStalker/NullbeastStalker.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["NullbeastPrime"] = Loader.Instance.LoadAsset("Prefabs/Enemies/NullbeastPrime/NullbeastPrime.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["NullbeastDisrupter"] = Loader.Instance.LoadAsset("Prefabs/Enemies/NullbeastDisrupter/NullbeastDisrupter.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["DeathLord"] = Loader.Instance.LoadAsset("Prefabs/Enemies/DeathLord/DeathLord.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["BrightmaneCub"] = Loader.Instance.LoadAsset("Prefabs/Enemies/BrightmaneCub/BrightmaneCub.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["BrightmaneHunter"] = Loader.Instance.LoadAsset("Prefabs/Enemies/BrightmaneHunter/BrightmaneHunter.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["BrightmaneKing"] = Loader.Instance.LoadAsset("Prefabs/Enemies/BrightmaneKing/BrightmaneKing.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["Dreadknight"] = Loader.Instance.LoadAsset("Prefabs/Enemies/Dreadknight/Dreadknight.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["Temptress"] = Loader.Instance.LoadAsset("Prefabs/Enemies/Temptress/Temptress.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["Tormentor"] = Loader.Instance.LoadAsset("Prefabs/Enemies/Tormentor/Tormentor.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["Flayer"] = Loader.Instance.LoadAsset("Prefabs/Enemies/Flayer/Flayer.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["HouseBannerman"] = Loader.Instance.LoadAsset("Prefabs/Enemies/HouseBannerman/HouseBannerman.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["HouseKnight"] = Loader.Instance.LoadAsset("Prefabs/Enemies/HouseKnight/HouseKnight.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["BountyHunter"] = Loader.Instance.LoadAsset("Prefabs/Enemies/BountyHunter/BountyHunter.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["BlightedWretch"] = Loader.Instance.LoadAsset("Prefabs/Enemies/BlightedWretch/BlightedWretch.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["BlightedHulk"] = Loader.Instance.LoadAsset("Prefabs/Enemies/BlightedHulk/BlightedHulk.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["HouseSkirmisher"] = Loader.Instance.LoadAsset("Prefabs/Enemies/HouseSkirmisher/HouseSkirmisher.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["Adventurer"] = Loader.Instance.LoadAsset("Prefabs/Enemies/Adventurer/Adventurer.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["RisenGhoul"] = Loader.Instance.LoadAsset("Prefabs/Enemies/RisenGhoul/RisenGhoul.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["Anguished"] = Loader.Instance.LoadAsset("Prefabs/Enemies/Anguished/Anguished.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["MercArcher"] = Loader.Instance.LoadAsset("Prefabs/Enemies/MercArcher/MercArcher.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["MercSwordsman"] = Loader.Instance.LoadAsset("Prefabs/Enemies/MercSwordsman/MercSwordsman.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["Ritualist"] = Loader.Instance.LoadAsset("Prefabs/Enemies/Ritualist/Ritualist.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["Warlord"] = Loader.Instance.LoadAsset("Prefabs/Enemies/Warlord/Warlord.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["SpectralWeeper"] = Loader.Instance.LoadAsset("Prefabs/Enemies/SpectralWeeper/SpectralWeeper.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["SpectralReaper"] = Loader.Instance.LoadAsset("Prefabs/Enemies/SpectralReaper/SpectralReaper.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["SpectralSoulpiercer"] = Loader.Instance.LoadAsset("Prefabs/Enemies/SpectralSoulpiercer/SpectralSoulpiercer.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["HouseGrenadier"] = Loader.Instance.LoadAsset("Prefabs/Enemies/HouseGrenadier/HouseGrenadier.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["RisenFamiliar"] = Loader.Instance.LoadAsset("Prefabs/Enemies/RisenFamiliar/RisenFamiliar.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["OutlawScout"] = Loader.Instance.LoadAsset("Prefabs/Enemies/OutlawScout/OutlawScout.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["VanguardSoldier"] = Loader.Instance.LoadAsset("Prefabs/Enemies/VanguardSoldier/VanguardSoldier.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["Assassin"] = Loader.Instance.LoadAsset("Prefabs/Enemies/Assassin/Assassin.prefab", BundleEnum.Enemies);
		yield return null;
		// WarlordPoweredUp is loaded from the same asset path as Warlord, so both keys hold a
		// prefab from that one path.
		NpcPrefabs["WarlordPoweredUp"] = Loader.Instance.LoadAsset("Prefabs/Enemies/Warlord/Warlord.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["BlackSkullHunter"] = Loader.Instance.LoadAsset("Prefabs/Enemies/BlackSkullHunter/BlackSkullHunter.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["BlackSkullKnight"] = Loader.Instance.LoadAsset("Prefabs/Enemies/BlackSkullKnight/BlackSkullKnight.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["BlackSkullCaptain"] = Loader.Instance.LoadAsset("Prefabs/Enemies/BlackSkullCaptain/BlackSkullCaptain.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["BlackSkullJourneyman"] = Loader.Instance.LoadAsset("Prefabs/Enemies/BlackSkullJourneyman/BlackSkullJourneyman.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["BlackSkullRitualist"] = Loader.Instance.LoadAsset("Prefabs/Enemies/BlackSkullRitualist/BlackSkullRitualist.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["BlackSkullGrenadier"] = Loader.Instance.LoadAsset("Prefabs/Enemies/BlackSkullGrenadier/BlackSkullGrenadier.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["BlackSkullMarksman"] = Loader.Instance.LoadAsset("Prefabs/Enemies/BlackSkullMarksman/BlackSkullMarksman.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["RebelCommander"] = Loader.Instance.LoadAsset("Prefabs/Enemies/RebelCommander/RebelCommander.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["RebelKnight"] = Loader.Instance.LoadAsset("Prefabs/Enemies/RebelKnight/RebelKnight.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["RebelBannerman"] = Loader.Instance.LoadAsset("Prefabs/Enemies/RebelBannerman/RebelBannerman.prefab", BundleEnum.Enemies);
		yield return null;
		NpcPrefabs["RebelSkirmisher"] = Loader.Instance.LoadAsset("Prefabs/Enemies/RebelSkirmisher/RebelSkirmisher.prefab", BundleEnum.Enemies);
		yield return null;
		// From here on, entries come from the CharacterClasses bundle rather than Enemies, so
		// these class prefabs can also be spawned as NPCs by key.
		NpcPrefabs["Stormcaller"] = Loader.Instance.LoadAsset("Prefabs/CharacterClasses/Stormcaller/Stormcaller.prefab", BundleEnum.CharacterClasses);
		yield return null;
		NpcPrefabs["Valkyrie"] = Loader.Instance.LoadAsset("Prefabs/CharacterClasses/Valkyrie/Valkyrie.prefab", BundleEnum.CharacterClasses);
		yield return null;
		NpcPrefabs["Guardian"] = Loader.Instance.LoadAsset("Prefabs/CharacterClasses/Guardian/Guardian.prefab", BundleEnum.CharacterClasses);
		yield return null;
		NpcPrefabs["Pyrolancer"] = Loader.Instance.LoadAsset("Prefabs/CharacterClasses/Pyrolancer/Pyrolancer.prefab", BundleEnum.CharacterClasses);
		yield return null;
		NpcPrefabs["Pugilist"] = Loader.Instance.LoadAsset("Prefabs/CharacterClasses/Pugilist/Pugilist.prefab", BundleEnum.CharacterClasses);
		yield return null;
		NpcPrefabs["Huntress"] = Loader.Instance.LoadAsset("Prefabs/CharacterClasses/Huntress/Huntress.prefab", BundleEnum.CharacterClasses);
		yield return null;
		NpcPrefabs["Icebinder"] = Loader.Instance.LoadAsset("Prefabs/CharacterClasses/Icebinder/Icebinder.prefab", BundleEnum.CharacterClasses);
		yield return null;
		NpcPrefabs["Balladeer"] = Loader.Instance.LoadAsset("Prefabs/CharacterClasses/Balladeer/Balladeer.prefab", BundleEnum.CharacterClasses);
		yield return null;
		// Only after this line does WaitForSetupToStartEvent get past its loading wait.
		DoneLoadingNpcs = true;
	}

	/// <summary>
	/// Forwards straight to CurrentEvent, so this throws a NullReferenceException if no event has
	/// been created yet.
	/// </summary>
	public void AllowNpcInCombatInCurrentEvent(int npcIndex, bool isCombatEnabled)
	{
		CurrentEvent.SetNpcInCombat(npcIndex, isCombatEnabled);
	}

	/// <summary>
	/// Returns a new clone of the prefab whose key matches npc with every '*' removed, or null with
	/// a warning when no such key exists. A null npc throws at Replace.
	/// </summary>
	public GameObject CreateNpc(string npc)
	{
		// All asterisks are stripped wherever they sit: "Skeleton*" and "*Skeleton" both look up
		// "Skeleton".
		string key = npc.Replace("*", "");
		if (NpcPrefabs.ContainsKey(key))
		{
			// The clone is placed far from the play area at (-99999, -99999, 0) with no rotation;
			// the caller is left to move it where it belongs.
			return UnityEngine.Object.Instantiate(NpcPrefabs[key], new Vector3(-99999f, -99999f, 0f), Quaternion.identity);
		}
		// The warning shows the name as passed in, asterisks included. A miss also happens for a
		// valid name asked for before its prefab has finished loading.
		Debug.LogWarning("Tried to Add an NPC [" + npc + "] that doesn't exist in the NpcPrefabs dictionary");
		return null;
	}

	public void StartNpcEvent(CachedQuest quest, string eventName)
	{
		// This overload always shows the scripted dialogue before the event.
		StartNpcEvent(quest, eventName, scriptedEventSetup: true);
	}

	public void StartNpcEvent(CachedQuest quest, string eventName, bool scriptedEventSetup)
	{
		// Returns at once; the event is built frames later. Calling this again before that
		// finishes runs a second coroutine, and whichever one finishes last leaves its event in
		// CurrentEvent.
		StartCoroutine(WaitForSetupToStartEvent(quest, eventName, scriptedEventSetup));
	}

	/// <summary>
	/// Waits on three conditions in a fixed order, then swaps in a new BasicEvent. The old event is
	/// only destroyed after every wait has passed.
	/// </summary>
	private IEnumerator WaitForSetupToStartEvent(CachedQuest quest, string eventName, bool scriptedEventSetup)
	{
		Debug.Log("NpcEventManager SetupEvent "+eventName);
		// Only inside a dungeon does it hold back while the dungeon time display animates; in any
		// other world state this loop is skipped.
		while (GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON && TioDungeons.Instance.MapManager.DungeonTime.IsAnimating)
		{
			yield return null;
		}
		// Event setup may rely on NpcPrefabs being complete, so it blocks here until
		// _loadNpcPrefabs ends.
		while (!DoneLoadingNpcs)
		{
			yield return null;
		}
		// When false, no scripted dialogue is shown and only the animation wait below applies.
		if (scriptedEventSetup)
		{
			ScriptedDialogueSceneManager.Instance.ShowScriptedEvent(eventName);
		}
		// One frame passes after ShowScriptedEvent before WaitOnAnimToFinish is first read.
		yield return null;
		while (QuestAndDialogueLoader.Instance.WaitOnAnimToFinish)
		{
			yield return null;
		}
		// Destroy takes effect at the end of the frame, so the old event still exists while the
		// new one is created below.
		if (CurrentEvent != null)
		{
			Destroy(CurrentEvent.gameObject);
		}
		// The new event is parented to the object tagged DungeonFloor. FindGameObjectWithTag
		// returns null when none exists, so reading .transform would then throw.
		GameObject newBasicEvent = UnityEngine.Object.Instantiate(Loader.Instance.LoadAsset("Prefabs/NpcEvents/DungeonEvents/BasicEvent.prefab"), GameObject.FindGameObjectWithTag("DungeonFloor").transform);
		CurrentEvent = newBasicEvent.GetComponent<BasicEvent>();
		if (ForceDontDoEncounter)
		{
			ForceDontDoEncounter = false;
		}
		else
		{
			// Passes the quest given to StartNpcEvent into the new event's encounter.
			newBasicEvent.GetComponent<BasicEvent>().StartEncounter(quest);
		}
		// Records the main camera position after the encounter starts. Camera.main finds a camera
		// tagged MainCamera and is null if there is none.
		CurrentEvent.CameraPosition = Camera.main.transform.position;
	}
}
