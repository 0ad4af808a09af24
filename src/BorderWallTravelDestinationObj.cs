/*
 * Clears the shared static AtBorder flag when the player map icon leaves this border wall's
 * trigger.
 */
using UnityEngine;

public class BorderWallTravelDestinationObj : MonoBehaviour
{
	public static bool AtBorder;

	public void OnTriggerEnter2D(Collider2D col)
	{
		if (col.gameObject.tag == "PlayerMapIcon")
		{
		}
	}

	public void OnTriggerExit2D(Collider2D col)
	{
		if (col.gameObject.tag == "PlayerMapIcon")
		{
			AtBorder = false;
		}
	}
}
