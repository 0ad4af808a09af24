using UnityEngine;

/// <summary>
/// Build flags and save-format version thresholds, set before the first scene starts.
/// The thresholds use the same scale as SaveLoadManager.SaveHeaderObject.VersionNum: the digits
/// of the version string with a point after the first one, so version "1.07.0.01" reads as 1.07001
/// and every threshold below is 1 plus the update number over 100000 (update 7001 = 1.07001). The
/// running build's Loader.Version must read at least as high as the last threshold, or a save
/// written by this build skips fields on load.
/// </summary>
public static class Boot
{
	public static bool DEMO_MODE = false;
	public static bool ALLOW_DEBUG = false;
	public static bool OPTIMIZATION_TEST = false;
	public static bool AllowDebufForceNextTurn = false;
	public static bool FriendsFoesUpdateActive = true;

	public static bool EnableExtraLogging = false;
	public static bool EnableExtraDebug = false;

	/// <summary>
	/// Set while the game or a scene is being torn down, so OnDisable/OnDestroy code skips
	/// singletons that may already be gone.
	/// </summary>
	public static bool IsShuttingDown = false;

	public const float AddedDifficultyToSavesBuildVerNumber = 1.03f;
	public const float AddedRepairItemsBuildNumber = 1.04f;
	public const float AddedCachedQuestToCitiesBuildNumber = 1.041f;
	public const float SpringContentUpdateBuildNumber = 1.052f;
	public const float SpringContentUpdate5204BuildNumber = 1.05204f;
	public const float SpringContentUpdate5205BuildNumber = 1.05205f;
	public const float FriendsFoesContentUpdate600BuildNumber = 1.06f;
	public const float FriendsFoesContentUpdate601BuildNumber = 1.0601f;
	public const float FriendsFoesContentUpdate605BuildNumber = 1.0605f;
	public const float DungeonUpdate700BuildNumber = 1.07f;
	public const float DungeonUpdate7001BuildNumber = 1.07001f;
	public const float DungeonUpdate7002BuildNumber = 1.07002f;
	public const float DungeonUpdate7003BuildNumber = 1.07003f;
	public const float DungeonUpdate7004BuildNumber = 1.07004f;
	public const float DungeonUpdate7005BuildNumber = 1.07005f;
	public const float DungeonUpdate7006BuildNumber = 1.07006f;
	public const float DungeonUpdate7007BuildNumber = 1.07007f;
	public const float DungeonUpdate7008BuildNumber = 1.07008f;
	public const float DungeonUpdate7009BuildNumber = 1.07009f;
	public const float DungeonUpdate7011BuildNumber = 1.07011f;
	public const float DungeonUpdate7012BuildNumber = 1.07012f;
	public const float DungeonUpdate7013BuildNumber = 1.07013f;
	public const float DungeonUpdate7014BuildNumber = 1.07014f;
	public const float DungeonUpdate7017BuildNumber = 1.07017f;
	public const float DungeonUpdate7020BuildNumber = 1.0702f;
	public const float Update8001BuildNumber = 1.08001f;
	public const float Update8002BuildNumber = 1.08002f;
	public const float Update8003BuildNumber = 1.08003f;
	public const float Update8004BuildNumber = 1.08004f;
	public const float Update8005BuildNumber = 1.08005f;
	public const float Update8007BuildNumber = 1.08007f;
	public const float Update8008BuildNumber = 1.08008f;
	public const float Update9000BuildNumber = 1.09f;
	public const float Update9001BuildNumber = 1.09001f;
	public const float Update9004BuildNumber = 1.09004f;
	public const float Update9005BuildNumber = 1.09005f;
	public const float Update9009BuildNumber = 1.09009f;
	public const float Update9011BuildNumber = 1.09011f;
	public const float Update9012BuildNumber = 1.09012f;
	public const float Update9014BuildNumber = 1.09014f;
	public const float Update9016BuildNumber = 1.09016f;
	public const float Update10001BuildNumber = 1.10001f;
	public const float Update10003BuildNumber = 1.10003f;
	public const float Update10007BuildNumber = 1.10007f;
	public const float Update10011BuildNumber = 1.10011f;
	public const float Update10012BuildNumber = 1.10012f;

	public static void Log(string message, bool force = false)
	{
		if (EnableExtraLogging || force)
		{
			Debug.Log(message);
		}
	}
}
