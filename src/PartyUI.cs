/*
 * Finds and caches a PartyUI in the scene on first Instance access; OnGUI is empty.
 */
using UnityEngine;

public class PartyUI : MonoBehaviour
{
	private static PartyUI _instance;

	public static PartyUI Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(PartyUI)) as PartyUI;
			}

			return _instance;
		}
	}

	private void OnGUI()
	{
	}
}
