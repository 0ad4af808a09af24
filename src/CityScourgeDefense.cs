using TMPro;
using UnityEngine;

/// <summary>
/// The line under a besieged city's label telling when the horde arrives and how the defence
/// stands.
/// </summary>
public class CityScourgeDefense : MonoBehaviour
{
	[SerializeField] private TextMeshProUGUI Text;

	public void SetText(string text)
	{
		Text.SetText(text);
	}
}
