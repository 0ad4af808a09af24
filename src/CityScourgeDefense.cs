/*
 * Shows a given string in one TextMeshPro label.
 */
using TMPro;
using UnityEngine;

public class CityScourgeDefense : MonoBehaviour
{
	[SerializeField] private TextMeshProUGUI Text;

	public void SetText(string text)
	{
		Text.SetText(text);
	}
}
