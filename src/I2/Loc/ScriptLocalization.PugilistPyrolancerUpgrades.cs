/*
 * Exposes localized upgrade text as static read-only string properties on the shared
 * ScriptLocalization partial class. Each property's getter passes a fixed key to
 * LocalizationManager.GetTranslation and returns the result. Each key is the property's own name
 * as a string literal. The keys cover the Pugilist Fists of Fury, Healing Trance and Mind Body
 * Soul upgrades and the Pyrolancer Blazing Lance upgrades. The getters keep no state and do not
 * depend on each other, so they can be read in any order.
 */
using UnityEngine;

namespace I2.Loc
{
	public static partial class ScriptLocalization
	{
	/// <summary>
	/// Typed accessor for one upgrade text. Callers use the compile-checked property name in place
	/// of a raw key string, and the getter supplies the matching key. The same pattern repeats for
	/// every property below.
	/// </summary>
	public static string tio_upgrade_PugilistFistsOfFury2_3Description
	{
		get
		{
			// The literal must stay identical to the property name. Renaming the property without
			// the string, or the other way round, makes this getter request a different key from
			// LocalizationManager. Nothing is cached here, so every read calls GetTranslation
			// again.
			return LocalizationManager.GetTranslation("tio_upgrade_PugilistFistsOfFury2_3Description");
		}
	}
	/// <summary>
	/// Same upgrade and index as the Description above, but with the Name suffix. Each index pair
	/// uses three properties, suffixed Description, Name and Tooltip, so one upgrade step maps to
	/// three separate keys.
	/// </summary>
	public static string tio_upgrade_PugilistFistsOfFury2_3Name
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PugilistFistsOfFury2_3Name");
		}
	}
	/// <summary>
	/// Tooltip key for the 2_3 step. This sits in its own property, so a UI can fetch the tooltip
	/// without also reading the name or description.
	/// </summary>
	public static string tio_upgrade_PugilistFistsOfFury2_3Tooltip
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PugilistFistsOfFury2_3Tooltip");
		}
	}
	/// <summary>
	/// The index moves from 2_3 to 3_0, so the first number rises and the second restarts at zero.
	/// For example, FistsOfFury3_0 follows FistsOfFury2_3. The numbers exist only in the key text,
	/// and no code here parses or checks them.
	/// </summary>
	public static string tio_upgrade_PugilistFistsOfFury3_0Description
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PugilistFistsOfFury3_0Description");
		}
	}
	public static string tio_upgrade_PugilistFistsOfFury3_0Name
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PugilistFistsOfFury3_0Name");
		}
	}
	public static string tio_upgrade_PugilistFistsOfFury3_0Tooltip
	{
		get
		{
			// Like every getter here, this one hands back whatever GetTranslation returns for the
			// key, with no trimming, formatting or fallback of its own.
			return LocalizationManager.GetTranslation("tio_upgrade_PugilistFistsOfFury3_0Tooltip");
		}
	}
	/// <summary>
	/// Last Fists of Fury step in this file, 3_1. Its three getters follow the same Description,
	/// Name, Tooltip layout as the steps before it.
	/// </summary>
	public static string tio_upgrade_PugilistFistsOfFury3_1Description
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PugilistFistsOfFury3_1Description");
		}
	}
	public static string tio_upgrade_PugilistFistsOfFury3_1Name
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PugilistFistsOfFury3_1Name");
		}
	}
	public static string tio_upgrade_PugilistFistsOfFury3_1Tooltip
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PugilistFistsOfFury3_1Tooltip");
		}
	}
	/// <summary>
	/// The Healing Trance upgrade starts here at index 0_0. Its steps run 0_0 and 0_1, then 1_0 to
	/// 1_3, then 2_0 to 2_3, then 3_0 and 3_1, each with the usual three keys.
	/// </summary>
	public static string tio_upgrade_PugilistHealingTrance0_0Description
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PugilistHealingTrance0_0Description");
		}
	}
	public static string tio_upgrade_PugilistHealingTrance0_0Name
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PugilistHealingTrance0_0Name");
		}
	}
	public static string tio_upgrade_PugilistHealingTrance0_0Tooltip
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PugilistHealingTrance0_0Tooltip");
		}
	}
	public static string tio_upgrade_PugilistHealingTrance0_1Description
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PugilistHealingTrance0_1Description");
		}
	}
	public static string tio_upgrade_PugilistHealingTrance0_1Name
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PugilistHealingTrance0_1Name");
		}
	}
	public static string tio_upgrade_PugilistHealingTrance0_1Tooltip
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PugilistHealingTrance0_1Tooltip");
		}
	}
	/// <summary>
	/// The first index rises from 0 to 1 here, and this row has four steps, 1_0 through 1_3, where
	/// row 0 had two.
	/// </summary>
	public static string tio_upgrade_PugilistHealingTrance1_0Description
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PugilistHealingTrance1_0Description");
		}
	}
	public static string tio_upgrade_PugilistHealingTrance1_0Name
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PugilistHealingTrance1_0Name");
		}
	}
	public static string tio_upgrade_PugilistHealingTrance1_0Tooltip
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PugilistHealingTrance1_0Tooltip");
		}
	}
	public static string tio_upgrade_PugilistHealingTrance1_1Description
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PugilistHealingTrance1_1Description");
		}
	}
	public static string tio_upgrade_PugilistHealingTrance1_1Name
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PugilistHealingTrance1_1Name");
		}
	}
	public static string tio_upgrade_PugilistHealingTrance1_1Tooltip
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PugilistHealingTrance1_1Tooltip");
		}
	}
	public static string tio_upgrade_PugilistHealingTrance1_2Description
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PugilistHealingTrance1_2Description");
		}
	}
	public static string tio_upgrade_PugilistHealingTrance1_2Name
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PugilistHealingTrance1_2Name");
		}
	}
	public static string tio_upgrade_PugilistHealingTrance1_2Tooltip
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PugilistHealingTrance1_2Tooltip");
		}
	}
	public static string tio_upgrade_PugilistHealingTrance1_3Description
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PugilistHealingTrance1_3Description");
		}
	}
	public static string tio_upgrade_PugilistHealingTrance1_3Name
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PugilistHealingTrance1_3Name");
		}
	}
	public static string tio_upgrade_PugilistHealingTrance1_3Tooltip
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PugilistHealingTrance1_3Tooltip");
		}
	}
	/// <summary>
	/// Row 2 of Healing Trance also runs from 2_0 to 2_3. Adding a step means adding a matching key
	/// to the localization data as well as three properties here.
	/// </summary>
	public static string tio_upgrade_PugilistHealingTrance2_0Description
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PugilistHealingTrance2_0Description");
		}
	}
	public static string tio_upgrade_PugilistHealingTrance2_0Name
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PugilistHealingTrance2_0Name");
		}
	}
	public static string tio_upgrade_PugilistHealingTrance2_0Tooltip
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PugilistHealingTrance2_0Tooltip");
		}
	}
	public static string tio_upgrade_PugilistHealingTrance2_1Description
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PugilistHealingTrance2_1Description");
		}
	}
	public static string tio_upgrade_PugilistHealingTrance2_1Name
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PugilistHealingTrance2_1Name");
		}
	}
	public static string tio_upgrade_PugilistHealingTrance2_1Tooltip
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PugilistHealingTrance2_1Tooltip");
		}
	}
	public static string tio_upgrade_PugilistHealingTrance2_2Description
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PugilistHealingTrance2_2Description");
		}
	}
	public static string tio_upgrade_PugilistHealingTrance2_2Name
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PugilistHealingTrance2_2Name");
		}
	}
	public static string tio_upgrade_PugilistHealingTrance2_2Tooltip
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PugilistHealingTrance2_2Tooltip");
		}
	}
	public static string tio_upgrade_PugilistHealingTrance2_3Description
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PugilistHealingTrance2_3Description");
		}
	}
	public static string tio_upgrade_PugilistHealingTrance2_3Name
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PugilistHealingTrance2_3Name");
		}
	}
	public static string tio_upgrade_PugilistHealingTrance2_3Tooltip
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PugilistHealingTrance2_3Tooltip");
		}
	}
	/// <summary>
	/// Row 3 of Healing Trance has two steps, 3_0 and 3_1, matching the size of row 0.
	/// </summary>
	public static string tio_upgrade_PugilistHealingTrance3_0Description
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PugilistHealingTrance3_0Description");
		}
	}
	public static string tio_upgrade_PugilistHealingTrance3_0Name
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PugilistHealingTrance3_0Name");
		}
	}
	public static string tio_upgrade_PugilistHealingTrance3_0Tooltip
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PugilistHealingTrance3_0Tooltip");
		}
	}
	public static string tio_upgrade_PugilistHealingTrance3_1Description
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PugilistHealingTrance3_1Description");
		}
	}
	public static string tio_upgrade_PugilistHealingTrance3_1Name
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PugilistHealingTrance3_1Name");
		}
	}
	public static string tio_upgrade_PugilistHealingTrance3_1Tooltip
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PugilistHealingTrance3_1Tooltip");
		}
	}
	/// <summary>
	/// Mind Body Soul uses the same index layout as Healing Trance: 0_0 and 0_1, then 1_0 to 1_3,
	/// then 2_0 to 2_3, then 3_0 and 3_1.
	/// </summary>
	public static string tio_upgrade_PugilistMindBodySoul0_0Description
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PugilistMindBodySoul0_0Description");
		}
	}
	public static string tio_upgrade_PugilistMindBodySoul0_0Name
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PugilistMindBodySoul0_0Name");
		}
	}
	public static string tio_upgrade_PugilistMindBodySoul0_0Tooltip
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PugilistMindBodySoul0_0Tooltip");
		}
	}
	public static string tio_upgrade_PugilistMindBodySoul0_1Description
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PugilistMindBodySoul0_1Description");
		}
	}
	public static string tio_upgrade_PugilistMindBodySoul0_1Name
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PugilistMindBodySoul0_1Name");
		}
	}
	public static string tio_upgrade_PugilistMindBodySoul0_1Tooltip
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PugilistMindBodySoul0_1Tooltip");
		}
	}
	/// <summary>
	/// Row 1 of Mind Body Soul. As elsewhere, the Name, Description and Tooltip of one step are
	/// separate keys and are translated independently.
	/// </summary>
	public static string tio_upgrade_PugilistMindBodySoul1_0Description
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PugilistMindBodySoul1_0Description");
		}
	}
	public static string tio_upgrade_PugilistMindBodySoul1_0Name
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PugilistMindBodySoul1_0Name");
		}
	}
	public static string tio_upgrade_PugilistMindBodySoul1_0Tooltip
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PugilistMindBodySoul1_0Tooltip");
		}
	}
	public static string tio_upgrade_PugilistMindBodySoul1_1Description
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PugilistMindBodySoul1_1Description");
		}
	}
	public static string tio_upgrade_PugilistMindBodySoul1_1Name
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PugilistMindBodySoul1_1Name");
		}
	}
	public static string tio_upgrade_PugilistMindBodySoul1_1Tooltip
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PugilistMindBodySoul1_1Tooltip");
		}
	}
	public static string tio_upgrade_PugilistMindBodySoul1_2Description
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PugilistMindBodySoul1_2Description");
		}
	}
	public static string tio_upgrade_PugilistMindBodySoul1_2Name
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PugilistMindBodySoul1_2Name");
		}
	}
	public static string tio_upgrade_PugilistMindBodySoul1_2Tooltip
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PugilistMindBodySoul1_2Tooltip");
		}
	}
	public static string tio_upgrade_PugilistMindBodySoul1_3Description
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PugilistMindBodySoul1_3Description");
		}
	}
	public static string tio_upgrade_PugilistMindBodySoul1_3Name
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PugilistMindBodySoul1_3Name");
		}
	}
	public static string tio_upgrade_PugilistMindBodySoul1_3Tooltip
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PugilistMindBodySoul1_3Tooltip");
		}
	}
	/// <summary>
	/// Row 2 of Mind Body Soul. The four steps 2_0 through 2_3 each follow the three-property
	/// pattern.
	/// </summary>
	public static string tio_upgrade_PugilistMindBodySoul2_0Description
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PugilistMindBodySoul2_0Description");
		}
	}
	public static string tio_upgrade_PugilistMindBodySoul2_0Name
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PugilistMindBodySoul2_0Name");
		}
	}
	public static string tio_upgrade_PugilistMindBodySoul2_0Tooltip
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PugilistMindBodySoul2_0Tooltip");
		}
	}
	public static string tio_upgrade_PugilistMindBodySoul2_1Description
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PugilistMindBodySoul2_1Description");
		}
	}
	public static string tio_upgrade_PugilistMindBodySoul2_1Name
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PugilistMindBodySoul2_1Name");
		}
	}
	public static string tio_upgrade_PugilistMindBodySoul2_1Tooltip
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PugilistMindBodySoul2_1Tooltip");
		}
	}
	public static string tio_upgrade_PugilistMindBodySoul2_2Description
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PugilistMindBodySoul2_2Description");
		}
	}
	public static string tio_upgrade_PugilistMindBodySoul2_2Name
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PugilistMindBodySoul2_2Name");
		}
	}
	public static string tio_upgrade_PugilistMindBodySoul2_2Tooltip
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PugilistMindBodySoul2_2Tooltip");
		}
	}
	public static string tio_upgrade_PugilistMindBodySoul2_3Description
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PugilistMindBodySoul2_3Description");
		}
	}
	public static string tio_upgrade_PugilistMindBodySoul2_3Name
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PugilistMindBodySoul2_3Name");
		}
	}
	public static string tio_upgrade_PugilistMindBodySoul2_3Tooltip
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PugilistMindBodySoul2_3Tooltip");
		}
	}
	/// <summary>
	/// Row 3 of Mind Body Soul begins here. These are the last Pugilist entries in this file.
	/// </summary>
	public static string tio_upgrade_PugilistMindBodySoul3_0Description
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PugilistMindBodySoul3_0Description");
		}
	}
	public static string tio_upgrade_PugilistMindBodySoul3_0Name
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PugilistMindBodySoul3_0Name");
		}
	}
	public static string tio_upgrade_PugilistMindBodySoul3_0Tooltip
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PugilistMindBodySoul3_0Tooltip");
		}
	}
	public static string tio_upgrade_PugilistMindBodySoul3_1Description
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PugilistMindBodySoul3_1Description");
		}
	}
	public static string tio_upgrade_PugilistMindBodySoul3_1Name
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PugilistMindBodySoul3_1Name");
		}
	}
	public static string tio_upgrade_PugilistMindBodySoul3_1Tooltip
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PugilistMindBodySoul3_1Tooltip");
		}
	}
	/// <summary>
	/// The Pyrolancer Blazing Lance upgrade starts here. It keeps the same tio_upgrade_ prefix and
	/// the same row and step numbering as the Pugilist entries.
	/// </summary>
	public static string tio_upgrade_PyrolancerBlazingLance0_0Description
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerBlazingLance0_0Description");
		}
	}
	public static string tio_upgrade_PyrolancerBlazingLance0_0Name
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerBlazingLance0_0Name");
		}
	}
	public static string tio_upgrade_PyrolancerBlazingLance0_0Tooltip
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerBlazingLance0_0Tooltip");
		}
	}
	public static string tio_upgrade_PyrolancerBlazingLance0_1Description
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerBlazingLance0_1Description");
		}
	}
	public static string tio_upgrade_PyrolancerBlazingLance0_1Name
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerBlazingLance0_1Name");
		}
	}
	public static string tio_upgrade_PyrolancerBlazingLance0_1Tooltip
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerBlazingLance0_1Tooltip");
		}
	}
	/// <summary>
	/// Blazing Lance row 1 runs from 1_0 to 1_3, matching the four-step rows of the Pugilist
	/// upgrades.
	/// </summary>
	public static string tio_upgrade_PyrolancerBlazingLance1_0Description
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerBlazingLance1_0Description");
		}
	}
	public static string tio_upgrade_PyrolancerBlazingLance1_0Name
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerBlazingLance1_0Name");
		}
	}
	public static string tio_upgrade_PyrolancerBlazingLance1_0Tooltip
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerBlazingLance1_0Tooltip");
		}
	}
	public static string tio_upgrade_PyrolancerBlazingLance1_1Description
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerBlazingLance1_1Description");
		}
	}
	public static string tio_upgrade_PyrolancerBlazingLance1_1Name
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerBlazingLance1_1Name");
		}
	}
	public static string tio_upgrade_PyrolancerBlazingLance1_1Tooltip
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerBlazingLance1_1Tooltip");
		}
	}
	public static string tio_upgrade_PyrolancerBlazingLance1_2Description
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerBlazingLance1_2Description");
		}
	}
	public static string tio_upgrade_PyrolancerBlazingLance1_2Name
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerBlazingLance1_2Name");
		}
	}
	public static string tio_upgrade_PyrolancerBlazingLance1_2Tooltip
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerBlazingLance1_2Tooltip");
		}
	}
	public static string tio_upgrade_PyrolancerBlazingLance1_3Description
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerBlazingLance1_3Description");
		}
	}
	public static string tio_upgrade_PyrolancerBlazingLance1_3Name
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerBlazingLance1_3Name");
		}
	}
	public static string tio_upgrade_PyrolancerBlazingLance1_3Tooltip
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerBlazingLance1_3Tooltip");
		}
	}
	/// <summary>
	/// Blazing Lance row 2, steps 2_0 through 2_3. Each getter still does just one GetTranslation
	/// call with its own literal key.
	/// </summary>
	public static string tio_upgrade_PyrolancerBlazingLance2_0Description
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerBlazingLance2_0Description");
		}
	}
	public static string tio_upgrade_PyrolancerBlazingLance2_0Name
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerBlazingLance2_0Name");
		}
	}
	public static string tio_upgrade_PyrolancerBlazingLance2_0Tooltip
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerBlazingLance2_0Tooltip");
		}
	}
	public static string tio_upgrade_PyrolancerBlazingLance2_1Description
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerBlazingLance2_1Description");
		}
	}
	public static string tio_upgrade_PyrolancerBlazingLance2_1Name
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerBlazingLance2_1Name");
		}
	}
	public static string tio_upgrade_PyrolancerBlazingLance2_1Tooltip
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerBlazingLance2_1Tooltip");
		}
	}
	public static string tio_upgrade_PyrolancerBlazingLance2_2Description
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerBlazingLance2_2Description");
		}
	}
	public static string tio_upgrade_PyrolancerBlazingLance2_2Name
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerBlazingLance2_2Name");
		}
	}
	public static string tio_upgrade_PyrolancerBlazingLance2_2Tooltip
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerBlazingLance2_2Tooltip");
		}
	}
	public static string tio_upgrade_PyrolancerBlazingLance2_3Description
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerBlazingLance2_3Description");
		}
	}
	public static string tio_upgrade_PyrolancerBlazingLance2_3Name
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerBlazingLance2_3Name");
		}
	}
	public static string tio_upgrade_PyrolancerBlazingLance2_3Tooltip
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerBlazingLance2_3Tooltip");
		}
	}
	/// <summary>
	/// Blazing Lance row 3 begins at 3_0 with the usual Description, Name and Tooltip getters.
	/// </summary>
	public static string tio_upgrade_PyrolancerBlazingLance3_0Description
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerBlazingLance3_0Description");
		}
	}
	public static string tio_upgrade_PyrolancerBlazingLance3_0Name
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerBlazingLance3_0Name");
		}
	}
	public static string tio_upgrade_PyrolancerBlazingLance3_0Tooltip
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerBlazingLance3_0Tooltip");
		}
	}
	/// <summary>
	/// Description for step 3_1. Reading it has no side effects in this code beyond the call to
	/// LocalizationManager.
	/// </summary>
	public static string tio_upgrade_PyrolancerBlazingLance3_1Description
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerBlazingLance3_1Description");
		}
	}
	/// <summary>
	/// Name for step 3_1. This is the last property in this part of the partial class, and other
	/// files may add more members to ScriptLocalization.
	/// </summary>
	public static string tio_upgrade_PyrolancerBlazingLance3_1Name
	{
		get
		{
			return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerBlazingLance3_1Name");
		}
	}
	}
}
