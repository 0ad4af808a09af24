/*
 * Lazily created singleton that writes combat lines to the Unity console with a "[Combat]" prefix.
 */
using UnityEngine;

public class CombatLog
{
	private static CombatLog mInstance;

	public static CombatLog Instance
	{
		get
		{
			if (mInstance == null)
			{
				mInstance = new CombatLog();
			}
			return mInstance;
		}
	}

	public void Log(string line)
	{
		Debug.Log("[Combat] " + line);
	}
}
