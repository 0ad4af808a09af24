/*
 * Holds shared value types for the game: enums for dungeon timing, turn order, tutorials, tiles,
 * terrain, achievements, weather and worker skills; a class of string constants naming input
 * actions; serializable structs and enums describing a board service's labels, collections and
 * preferences; key binding types; and localization interfaces. None of it carries logic. Behaviour
 * rests on each enum member's integer value, which counts up from zero in declaration order, and
 * on the exact text of each input constant.
 */
using System;


/// <summary>
/// Values follow declaration order, so inserting a modifier shifts every member after it, and any
/// integer stored earlier would then name a different modifier.
/// </summary>
public enum TimePartyModEnum
{
	ENEMY_REINFORCEMENTS,
    DEAD_WALK,
    RANDOM_ENCOUNTER,
    ENEMY_PREPARATIONS,
    INJURY_PRONE,
    WALK_DONT_RUN,
    LOST_TIME,
    ON_THE_LOOKOUT,
    MISPLACED_PROVISIONS,
    HEAVY_EYES,
    DISORGANIZATION,
    MORTAL_REMINDER,
    DEADLY_CONTRAPTIONS,
    HARROWING_EXPERIENCE,
    HUNGER,
    ENEMY_UNKNOWN,
    DEATH_MARCH,
    REPRIEVE,
    ENRAGED_FOES,
    EXHAUSTION,
    TIRED_EYES,
    MORALE_LOSS,
    SPREADING_FIRE,
    /// <summary>
    /// Unknown sits last at 23, after the 23 named modifiers numbered 0 to 22.
    /// </summary>
    Unknown
};

/// <summary>
/// An unset field of this type holds 0, which is MoveTile, so a default value reads as a tile move
/// rather than as no action.
/// </summary>
public enum TimeActionEnum
{
	MoveTile,
	Search,
	Trap,
	Combat,
	Event,
	Scouting,
	ForceToNextMod,
    /// <summary>
    /// Dodge comes after ForceToNextMod and has the value 7.
    /// </summary>
    Dodge
};



public enum TurnOrderIconEnum
{
	ChannelAlly,
	ChannelEnemy,
	GoodGuy,
	BadGuy,
	Wait,
	Reinforcements,
	Hazards
};



/// <summary>
/// MOUSE is 0 and so is the anchor a default value gives.
/// </summary>
public enum TooltipAnchorEnum
{
	MOUSE,
	TOP_MID
};

/// <summary>
/// Follow-up steps are not always adjacent: CINDER_TUTORIAL_PT2 is 8, right after CINDER_TUTORIAL
/// at 7, but FLANKING_TUTORIAL2 is 11 while FLANKING_TUTORIAL is 4, so adding one does not always
/// find the next step.
/// </summary>
public enum TutorialToolTipType
{
	MOVE_TO_SPOT_TUTORIAL,
	USE_ITEM_TUTORIAL,
	USE_POTION_ON_SELF_TUTORIAL,
	USE_WAIT_TUTORIAL,
	FLANKING_TUTORIAL,
	VIEW_STATS_TUTORIAL,
	GUARD_TUTORIAL,
	CINDER_TUTORIAL,
	CINDER_TUTORIAL_PT2,
	KNOCKBACK_TUTORIAL,
	KNOCKBACK_TUTORIAL_PT2,
	FLANKING_TUTORIAL2,
	LOW_HEALTH
};


/// <summary>
/// NORMAL is 0 and is the default; VOID is 5.
/// </summary>
public enum TileTypeClassification
{
	NORMAL,
	SMALL_ROOM,
	LARGE_ROOM,
	STAIRS_UP,
	STAIRS_DOWN,
	VOID

};


/// <summary>
/// Values run 0 to 2 without the Flags attribute, so a variable holds one property at a time;
/// FarthestTile | RoomMidHallway evaluates to 1, which is RoomMidHallway.
/// </summary>
public enum TilePropertiesSpecial
{

	FarthestTile,
	RoomMidHallway,
	IsEndCap


};



public enum TrapType
{

	Generic,
	BlockedPath
};


public enum TileVisual
{
	SmallHallway,
	LargeHallway,
	BossRoom
};

/// <summary>
/// Lists Mid, Right and Left in the same order as StairsDownTileTypes, so a cast between the two
/// keeps the side: StairsRight_Up and StairsRight_Down are both 1.
/// </summary>
public enum StairsUpTileTypes
{
	StairsMid_Up,
	StairsRight_Up,
	StairsLeft_Up
	
};

public enum StairsDownTileTypes
{
	StairsMid_Down,
	StairsRight_Down,
	StairsLeft_Down
	
};


/// <summary>
/// Total has the value 5, the number of terrains before it; a terrain added after Total would fall
/// outside 0 to Total - 1.
/// </summary>
public enum WorldMapTerrainType
{
	Grass,
	Snow,
	Marsh,
	Sand,
	Wasteland,

    Total
};

/// <summary>
/// Each constant is compiled into the code that uses it, and only its string value is ever
/// compared, not the constant's name.
/// </summary>
public static class TioInputAction
{
	/// <summary>
	/// Some values contain spaces, such as this one, and others are single words, so text matched
	/// against them has to agree exactly, spaces included.
	/// </summary>
	public const string OPEN_GUILD_MANAGEMENT			= "Open Company Management";
	public const string SPEED_UP						= "SpeedUp";
	public const string SHOW_QUEST_JOURNAL				= "Open Quest Journal";
	public const string SHOW_MAP						= "Show Map";
	public const string SCROLL_WHEEL					= "ScrollWheel";
	public const string OPEN_CODEX						= "OpenCodex";
	public const string CONFIRM							= "Confirm";
	public const string ALT_CONFIRM						= "AltConfirm";
	public const string STOP_SIM						= "StopSim";
	public const string CANCEL							= "Cancel";
	public const string ZOOM							= "Zoom";
	public const string MOVE_CAMERA						= "Move Camera";
	public const string MOVE							= "Move";
	public const string MOVE_ALT						= "MoveAlt";
	public const string AUGMENT_BUTTON					= "AugmentButton";
	public const string HOTBAR_LEFT						= "HotbarLeft";
	public const string HOTBAR_RIGHT					= "HotbarRight";
    public const string HOTBAR_UP						= "HotbarUp";
	public const string HOTBAR_DOWN						= "HotbarDown";

	/// <summary>
	/// Constant names and values differ here: SHORTCUT_1 holds "BasicAttack" and SHORTCUT_6 holds
	/// "MoveAbility", while SHORTCUT_12 to 14 hold text that mirrors their own names.
	/// </summary>
	public const string SHORTCUT_1						= "BasicAttack";
	public const string SHORTCUT_2						= "Ability 1";
	public const string SHORTCUT_3						= "Ability 2";
	public const string SHORTCUT_4						= "Ability 3";
	public const string SHORTCUT_5						= "Ability 4";
	public const string SHORTCUT_6						= "MoveAbility";
	public const string SHORTCUT_7						= "UndoMovement";
	public const string SHORTCUT_8						= "Open Item In Combat";
	public const string SHORTCUT_9						= "Escape From Combat";

	public const string SHORTCUT_10						= "Guard Ability";
	public const string SHORTCUT_11						= "Wait";
	public const string SHORTCUT_12						= "ShortCut_12";
	public const string SHORTCUT_13						= "ShortCut_13";
	public const string SHORTCUT_14						= "ShortCut_14";

	public const string SCOUT_DUNGEON					= "ScoutDungeon";
	public const string SORT							= "Sort";
	public const string PREV_CHAR						= "PrevCharacter";
	public const string NEXT_CHAR						= "NextCharacter";
	public const string REPAIR_ITEM						= "Repair Item";
	public const string REPAIR_ITEM_WITH_COIN			= "Repair With Coin";
	public const string PREV_TAB						= "PrevTab";
	public const string NEXT_TAB						= "NextTab";
	public const string SCROLL_LIST_VERT				= "ScrollListVert";
	public const string PREV_GUILD_CATEGORY				= "PrevGuildCategory";
	public const string NEXT_GUILD_CATEGORY				= "NextGuildCategory";
	public const string CUSTOMIZE						= "Customize";
	public const string OPEN_INVENTORY					= "Open Inventory";
	public const string START_CAMP						= "Begin Camping";
	public const string TOGGLE_BORDERS					= "ToggleBorders";
	public const string OPEN_MENU						= "OpenMenu";
	public const string START_CONTINUE					= "Confirm Action";
	public const string DRAW_PATH						= "Draw Movement Path";
	public const string DETAILS_BUTTON					= "Details Button";
	public const string SHOW_LEGEND						= "Show Legend";

	public const string OPTION_1						= "Option1";
	public const string OPTION_2						= "Option2";
	public const string OPTION_3						= "Option3";
	public const string OPTION_4						= "Option4";
	public const string OPTION_5						= "Option5";

	public const string CLICK							= "Click";
	
	public const string OPEN_HISTORY					= "Open History";
	public const string OPEN_UPGRADES					= "Open Upgrades";
	public const string OPEN_REPUTATION					= "Open Reputation";
	
	public const string MOVE_VERT						= "MoveVert";
	public const string MOVE_HORIZ						= "MoveHoriz";
}

/// <summary>
/// Max is an ordinary member with the value 3, after Large at 2.
/// </summary>
public enum SizeID
{
	Small,
	Medium,
	Large,
	Max
}

/// <summary>
/// Calling ToString on a member gives its declared name, for example "ACH_KILL_ELITE".
/// </summary>
public enum TioAchievement
{
	ACH_WIN_TAKE_NO_DMG,
	ACH_KILL_ELITE,
	ACH_KILL_50_ELITES,
	ACH_KILL_BOSS,
	ACH_KILL_20_BOSS,
	ACH_KILL_500,
	ACH_KILL_1000,
	ACH_WIN_100,
	ACH_KILL_3_SING_TURN,
	ACH_HIRE_10,
	ACH_LV_10_ALL_CLASSES,
	ACH_LV_20_ONE_CLASS,
	ACH_UNLOCK_ALL_CODEX,
	ACH_RENOWN_LV_5,
	ACH_RENOWN_LV_10,
	ACH_RENOWN_LV_20,
	ACH_DAY_1000,
	ACH_PROLOGUE,
	ACH_CAMPAIGN_STRENGTH,
	ACH_CAMPAIGN_FINISHED,
	ACH_RETAKE_WEALDEN,
	ACH_SCOURGE_ENDED,
	ACH_TRAVEL_TO_DRAGATE,
	ACH_TRAVEL_TO_EVERY_CITY,
	ACH_CAMPAIGN_SAVE_ANDILON,
	ACH_NAMED_ITEM,
	ACH_LEGENDARY,
	ACH_5_LEGENDARY,
	ACH_LOTS_OF_COIN,
	ACH_FULLY_EXPLORE,
	ACH_ALL_SHRINES,
	ACH_ALL_JOBS,
	ACH_ALL_JOURNALS
}

public enum WeatherConditions
{
	SnowLight,
	SnowHeavy,
	SnowBlizzard,
	SnowFogOnly,
	FireEmbers,
	MediumDarkFog,
	Daytime,
	Nighttime,
	LowerLight
}

/// <summary>
/// Count has the value 10, the number of worker skills before it.
/// </summary>
public enum WorkerSkillsEnum
{
	Physician,
	Apothecary,
	Surgeon,
	Stablemaster,
	Armorer,
	Trader,
	Merchant,
	Weaponsmith,
	Artificer,
	OfficerTraining,

	Count
}

namespace EasyFeedback.APIs
{
	/// <summary>
	/// Holds one string per label colour, and a default instance has all eight set to null.
	/// </summary>
	[System.Serializable]
	public struct LabelNames
	{
		public string green;
		public string yellow;
		public string orange;
		public string red;
		public string purple;
		public string blue;
		public string sky;
		public string lime;
	}


	public enum CardAgeMode
	{
		regular,
		pirate
	}

	/// <summary>
	/// Wraps a single bool, which is false in a default instance.
	/// </summary>
	[System.Serializable]
	public struct Subscribed
	{
		public bool _value;
	}


	/// <summary>
	/// Each collection struct wraps one array, which is null until it is assigned.
	/// </summary>
	[System.Serializable]
	public struct BoardCollection
	{
		public Board[] boards;
	}

	[System.Serializable]
	public struct ListCollection
	{
		public List[] lists;
	}

	[System.Serializable]
	public struct LabelCollection
	{
		public Label[] labels;
	}

	/// <summary>
	/// The Nullable fields tell an unset setting apart from false or the first enum value: in a
	/// default Prefs every one of them is null rather than false or org.
	/// </summary>
	[System.Serializable]
	public struct Prefs
	{
		public System.Nullable<PermissionLevel> permissionLevel;
		public System.Nullable<AccessibilityLevel> voting;
		public System.Nullable<AccessibilityLevel> comments;
		public System.Nullable<Invitations> invitations;
		public System.Nullable<bool> selfJoin;
		public System.Nullable<bool> cardCovers;
		public System.Nullable<CardAgeMode> cardAging;
		public System.Nullable<bool> calendarFeedEnabled;
		public string background;
		public object backgroundImage;
		public object backgroundImageScaled;
		public System.Nullable<bool> backgroundTile;
		public string backgroundBrightness;
		public string backgroundColor;
		public System.Nullable<bool> canBePublic;
		public System.Nullable<bool> canBeOrg;
		public System.Nullable<bool> canBePrivate;
		public System.Nullable<bool> canInvite;
	}

	/// <summary>
	/// The @ prefix lets the keywords private and public serve as member names; ToString gives
	/// "private" and "public" without the @.
	/// </summary>
	public enum PermissionLevel
	{
		org, // Organization
		@private,
		@public
	}

	/// <summary>
	/// This enum also has an org member, but here it has the value 3, whereas in PermissionLevel
	/// org is 0.
	/// </summary>
	public enum AccessibilityLevel
	{
		disabled,
		members,
		observers,
		org,  // Organization
		@public
	}

	public enum Invitations
	{
		admins,
		members
	}
}


namespace HardShellStudios.CompleteControl
{
    /// <summary>
    /// Both keys default to KeyCode.None, which is 0 in Unity.
    /// </summary>
    [System.Serializable]
    public struct hInputBundle
    {
        public UnityEngine.KeyCode Primary;
        public UnityEngine.KeyCode Secondary;
    }

    public enum KeyType
    {
        KeyPress,
        MouseAxis,
        ControllerAxis
    }

    public enum MouseAxis
    {
        X,
        Y,
        ScrollWheel
    }

}


namespace I2.Loc
{
	/// <summary>
	/// SourceData can be both read and replaced through this interface.
	/// </summary>
	public interface ILanguageSource
	{
		LanguageSourceData SourceData { get; set; }
	}

	/// <summary>
	/// Returns the text value for the parameter name it is given.
	/// </summary>
	public interface ILocalizationParamsManager
	{
		string GetParameterValue(string Param);
	}

	/// <summary>
	/// The result is typed as UnityEngine.Object, so callers cast it to the assetType they passed
	/// in.
	/// </summary>
	public interface IResourceManager_Bundles
	{
		UnityEngine.Object LoadFromBundle(string path, System.Type assetType);
	}
}
