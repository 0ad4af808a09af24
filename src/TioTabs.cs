/*
 * Shows only the given tab's selected graphic; an out-of-range index hides them all.
 */
using UnityEngine;

public class TioTabs : MonoBehaviour
{
	[SerializeField]
	public GameObject[] SelectedGraphics = new GameObject[0];

	public void SetTabSelected(int index)
	{
		for (int i = 0; i < SelectedGraphics.Length; i++)
		{
			if (SelectedGraphics[i] != null)
			{
				SelectedGraphics[i].SetActive(i == index);
			}
		}
	}
}
