/*
 * Root-style debuff lasting 2 rounds by default. On each turn where the character is prevented
 * from moving, it queues a status text. The coroutine waits 0.2 seconds and then for the combat
 * camera to stop before showing a movement-disabled line with an icon from Resist.LargeIconPrefab.
 */
using System.Collections;
using UnityEngine;

public class DebuffRestrain : DebuffBase
{
	public DebuffRestrain(BaseClass character, BaseClass secondaryCharacter = null, int roundsTolast = 2)
		: base(character, secondaryCharacter, roundsTolast, ResistType.RESTRAIN)
	{
		mResourceIcon = "rooted";
		mName = I2.Loc.LocalizationManager.GetTranslation("tio_DebuffRootName");
		mDescription = I2.Loc.LocalizationManager.GetTranslation("tio_DebuffRootDescription");
		IconClassName = "debuffrestrained";
	}

	public override bool ProcessNextTurn(BaseClass character)
	{
		bool result = base.ProcessNextTurn(character);
		if (Character.PreventMovingInCombat)
		{
			SystemsManager.Instance.StartChildCoroutine(ShowStatusText());
		}
		return result;
	}

	private IEnumerator ShowStatusText()
	{
		yield return new WaitForSeconds(0.2f);
		while (CameraAnimManager.Instance.IsCombatCameraAnimating)
		{
			yield return null;
		}
		mCharacter.AddStatusText(string.Concat("<sprite name=\"", Resist.LargeIconPrefab[20], "\"/> Movement Disabled By Restrain"));
	}
}
