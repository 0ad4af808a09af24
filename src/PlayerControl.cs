/*
 * Creates the party's scene objects and lines them up at a spawn point. CreatePartyObjects
 * instantiates the prefab of each party member that has no stage object yet and links the two.
 * SpawnParty calls it first, then activates each living member's object and places it.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerControl : MonoBehaviour
{
	public void CreatePartyObjects()
	{
		GameObject units = GameObject.FindGameObjectWithTag("Units");
		foreach (BaseClass member in PartyManager.Instance.GetCurrentParty())
		{
			// Members that already have a stage object are skipped, so calling this again makes no
			// duplicates.
			if (member == null || member.StageObject != null)
			{
				continue;
			}
			GameObject obj = Instantiate(Loader.Instance.LoadAsset(member.ResourceObject, BundleEnum.CharacterClasses), Vector3.zero, Quaternion.identity);
			if (units != null)
			{
				// Keeping the world position leaves the new object at the origin until SpawnParty
				// places it.
				obj.transform.SetParent(units.transform, true);
			}
			BaseUnitStageObject stageObject = obj.GetComponent<BaseUnitStageObject>();
			if (stageObject == null)
			{
				// A prefab without the component is destroyed and the member is left with no stage
				// object, which SpawnParty then skips.
				Debug.LogError("No BaseUnitStageObject on the prefab of " + member.ClassName);
				Destroy(obj);
				continue;
			}
			member.SetStageObject(stageObject);
		}
	}

	public List<BaseUnitStageObject> SpawnParty(bool enteringDungeon, Vector2 position)
	{
		CreatePartyObjects();
		List<BaseUnitStageObject> spawned = new List<BaseUnitStageObject>();
		int index = 0;
		foreach (BaseClass member in PartyManager.Instance.GetCurrentAliveParty(false, true))
		{
			BaseUnitStageObject stageObject = member.StageObject;
			if (stageObject == null)
			{
				continue;
			}
			stageObject.gameObject.SetActive(true);
			// Members stand in a row going left, one cell width apart: index 2 is placed at
			// position.x - 2 * WIDTH_OF_CELL.
			stageObject.transform.position = new Vector3(position.x - index * CellGrid.WIDTH_OF_CELL, position.y, 0f);
			stageObject.SetFacing(true);
			spawned.Add(stageObject);
			index++;
		}
		return spawned;
	}
}
