using System.Collections;
using UnityEngine;

/// <summary>
/// The SaveLoad scene's script. The load flow picks a file into SaveLoadManager.FILE_TO_LOAD and
/// loads this scene, so nothing of the game that is left behind runs against the loaded data; here
/// the chosen file is read, once the game's data has loaded for it to fill in.
/// </summary>
public class SaveLoadScene : MonoBehaviour
{
	IEnumerator Start()
	{
		// The menu destroyed the game's managers: asking for them makes them anew, and their data
		// loads before the file is read into it.
		if (SystemsManager.Instance == null)
		{
			yield break;
		}
		// The scene's world map sets up the realm (its cities on the map) that the file is read into.
		while (!DynamicDataManager.Instance.FinishedLoading || !RealmSimManager.Instance.WorldFinishedLoading)
		{
			yield return null;
		}
		SaveLoadManager.Instance.LoadData(SaveLoadManager.FILE_TO_LOAD);
	}
}
