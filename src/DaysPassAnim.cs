/*
 * Simulates the given number of days, one every quarter second, and shows the date after each. It
 * then destroys itself, behind the loading screen when FadeOutToLoadingScreen is set. With zero
 * days it goes at once.
 */
using System.Collections;
using TMPro;
using UnityEngine;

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
