/*
 * Holds a campaign's difficulty, company and data-folder settings and moves them through ES2
 * streams in one fixed field order. LoadData reads fields in the order SaveData writes them. It
 * reads three later fields only when the current save header's version is new enough. It then
 * replaces multipliers and enemy stats from the chosen preset. Last, it checks the data folder,
 * falling back to "Data", and pushes the result to the global singletons.
 */
using System.IO;
using UnityEngine;

public class DifficultyOptions
{
	public IronManMode IronManMode;

	public bool AllowMultipleSaveFiles = true;

	public float ContractCostMultiplier = 1f;

	public float XpMultiplier = 1f;

	public float InjuryRecoverySpeedMultiplier = 1f;

	public float ReputationMultiplier = 1f;

	public float StartingCoin = 500f;

	public float RenownGainRates = 1f;

	public float EnemyHealth = 1f;

	public float EnemyAttackPower = 1f;

	public EncounterDifficultyMode EncounterDifficulty;

	public int TimeModFrequency = 20;

	public string CompanyName = "Band Of The Hawk";

	public string MyTitle = "Sir";

	public string SigilId = "";

	public string FlagBGId = "";

	public bool SkipPrologue;

	public bool SkipTutorial;

	public string DataFolder = "Data";

	public bool IsEasingEnabled;

	public DifficultyPresetEnum DifficultyPreset = DifficultyPresetEnum.BattleHardened;

	public bool AgingEnabled = true;

	public string CustomFileDisplayName = "";

	public bool RandomizeStartingCharacters = true;

	public bool CampaignTimerEnabled = true;

	/// <summary>
	/// Only mirrors IsEasingEnabled, so setting that flag also changes this value.
	/// </summary>
	public bool IsInTutorialIntroDungeon => IsEasingEnabled;

	/// <summary>
	/// The write order must match the read order in LoadData exactly. IsEasingEnabled, SkipTutorial
	/// and RandomizeStartingCharacters are never written, so after a load they keep whatever values
	/// the instance already had.
	/// </summary>
	public void SaveData(ES2Writer writer)
	{
		writer.Write(IronManMode);
		writer.Write(AllowMultipleSaveFiles);
		writer.Write(ContractCostMultiplier);
		writer.Write(XpMultiplier);
		writer.Write(InjuryRecoverySpeedMultiplier);
		writer.Write(ReputationMultiplier);
		writer.Write(StartingCoin);
		writer.Write(RenownGainRates);
		writer.Write(EnemyHealth);
		writer.Write(EnemyAttackPower);
		writer.Write(EncounterDifficulty);
		writer.Write(TimeModFrequency);
		writer.Write(CompanyName);
		writer.Write(MyTitle);
		writer.Write(SigilId);
		writer.Write(FlagBGId);
		writer.Write(SkipPrologue);
		writer.Write(DataFolder);
		writer.Write(DifficultyPreset);
		writer.Write(AgingEnabled);
		writer.Write(CustomFileDisplayName);
		writer.Write(CampaignTimerEnabled);
	}

	public void LoadData(ES2Reader reader)
	{
		IronManMode = reader.Read<IronManMode>();
		AllowMultipleSaveFiles = reader.Read<bool>();
		ContractCostMultiplier = reader.Read<float>();
		XpMultiplier = reader.Read<float>();
		InjuryRecoverySpeedMultiplier = reader.Read<float>();
		ReputationMultiplier = reader.Read<float>();
		StartingCoin = reader.Read<float>();
		RenownGainRates = reader.Read<float>();
		EnemyHealth = reader.Read<float>();
		EnemyAttackPower = reader.Read<float>();
		EncounterDifficulty = reader.Read<EncounterDifficultyMode>();
		TimeModFrequency = reader.Read<int>();
		CompanyName = reader.Read<string>();
		MyTitle = reader.Read<string>();
		SigilId = reader.Read<string>();
		FlagBGId = reader.Read<string>();
		SkipPrologue = reader.Read<bool>();
		DataFolder = reader.Read<string>();
		DifficultyPreset = reader.Read<DifficultyPresetEnum>();
		// Saves older than each build number lack that field, so reading it would shift every
		// later read. A skipped field keeps its current value, which on a fresh instance is its
		// initializer, for example AgingEnabled stays true.
		if (SaveLoadManager.Instance.CurSaveFileHeader.VersionNum >= Boot.DungeonUpdate7011BuildNumber)
		{
			AgingEnabled = reader.Read<bool>();
		}
		if (SaveLoadManager.Instance.CurSaveFileHeader.VersionNum >= Boot.DungeonUpdate7017BuildNumber)
		{
			CustomFileDisplayName = reader.Read<string>();
		}
		if (SaveLoadManager.Instance.CurSaveFileHeader.VersionNum >= Boot.Update10003BuildNumber)
		{
			CampaignTimerEnabled = reader.Read<bool>();
		}
		// For any preset other than Custom, the stored multipliers are discarded and reset to 1,
		// so only Custom saves keep tuned values.
		if (DifficultyPreset != DifficultyPresetEnum.Custom)
		{
			ContractCostMultiplier = 1f;
			XpMultiplier = 1f;
			InjuryRecoverySpeedMultiplier = 1f;
			ReputationMultiplier = 1f;
			RenownGainRates = 1f;
		}
		// Custom, and any preset not listed here, keeps the enemy stats read from the stream. For
		// example, Adventurer sets health and attack to 0.5, encounters to EASY and
		// TimeModFrequency to 70.
		switch (DifficultyPreset)
		{
		case DifficultyPresetEnum.Adventurer:
			EnemyHealth = 0.5f;
			EnemyAttackPower = 0.5f;
			EncounterDifficulty = EncounterDifficultyMode.EASY;
			TimeModFrequency = 70;
			break;
		case DifficultyPresetEnum.Mercenary:
			EnemyHealth = 0.7f;
			EnemyAttackPower = 0.7f;
			EncounterDifficulty = EncounterDifficultyMode.EASY;
			TimeModFrequency = 60;
			break;
		case DifficultyPresetEnum.BattleHardened:
			EnemyHealth = 0.85f;
			EnemyAttackPower = 0.85f;
			EncounterDifficulty = EncounterDifficultyMode.HARD;
			TimeModFrequency = 50;
			break;
		case DifficultyPresetEnum.Warlord:
			EnemyHealth = 1f;
			EnemyAttackPower = 1f;
			EncounterDifficulty = EncounterDifficultyMode.HARD;
			TimeModFrequency = 50;
			break;
		case DifficultyPresetEnum.Emperor:
			EnemyHealth = 1.25f;
			EnemyAttackPower = 1.25f;
			EncounterDifficulty = EncounterDifficultyMode.HARD;
			TimeModFrequency = 50;
			break;
		}
		// The path is the streaming assets path, a slash, then the folder name, so "Data" checks
		// ".../StreamingAssets/Data".
		if (!Directory.Exists(Application.streamingAssetsPath + "/" + DataFolder))
		{
			Debug.LogError("Unable to find working directory " + DataFolder + ". Defaulting back to the default Data folder. Might lead to errors if save file has dependencies with files in missing directory!");
			DataFolder = "Data";
		}
		// Runs after the fallback, so the singleton gets a folder that exists. Both singletons
		// must already be set up when LoadData is called.
		GlobalPrefabs.Instance.WorkingDirectory = DataFolder;
		GuildManager.Instance.UpdateCompanyFlag();
	}
}
