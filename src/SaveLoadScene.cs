using UnityEngine;

/// <summary>
/// The SaveLoad scene's script. The load flow picks a file into SaveLoadManager.FILE_TO_LOAD and
/// loads this scene, so nothing of the game that is left behind runs against the loaded data; here
/// the chosen file is read.
/// </summary>
public class SaveLoadScene : MonoBehaviour
{
	void Start()
	{
		SaveLoadManager.Instance.LoadData(SaveLoadManager.FILE_TO_LOAD);
	}
}
