using System.Collections;
using TMPro;
using UnityEngine;

/// <summary>
/// Overlay that lets a number of days pass: the world is simulated one day per step while the
/// date is shown. The object destroys itself when done, behind a loading screen when
/// FadeOutToLoadingScreen is set.
/// </summary>
public class DaysPassAnim : MonoBehaviour
{
	[SerializeField] private TextMeshProUGUI DateText;
	public bool FadeOutToLoadingScreen;

	public void ShowAnimAndSimDays(int days)
	{
		StartCoroutine(_simDays(days));
	}

	private IEnumerator _simDays(int days)
	{
		for (var i = 0; i < days; i++)
		{
			RealmSimManager.Instance.SimulateDay();
			if (DateText != null)
				DateText.SetText(WorldInfo.Instance.GetDateString(true));
			yield return new WaitForSeconds(0.25f);
		}

		if (FadeOutToLoadingScreen)
			GlobalPrefabs.Instance.ShowLoadingScreen(() => Destroy(gameObject));
		else
			Destroy(gameObject);
	}
}
