/*
 * Fires once, when the Player-tagged collider that enters is the first CircleCollider2D under the
 * party leader's stage object: the trap then disables itself and spawns an arrow prefab 300 units
 * above itself as its child.
 */
using UnityEngine;

public class DungeonTrap : MonoBehaviour
{
	public bool TrapEnabled { get; set; }

	void Awake()
	{
		TrapEnabled = true;
	}

	// Update is called once per frame
	void Update()
	{
		
	}

	public virtual void OnTriggerEnter2D(Collider2D obj)
	{
		if (TrapEnabled && obj.tag == "Player" && PartyManager.Instance.GetLeader().StageObject.GetStageObject().
			    transform.GetComponentInChildren<CircleCollider2D>() == obj)
		{
			Debug.Log("Trap triggered");

			// Cleared before spawning, so later contacts skip the spawn.
			TrapEnabled = false;
			GameObject trapVisual = Instantiate(Loader.Instance.LoadAsset("Prefabs/Dungeons/Traps/Arrow/ArrowFromWallTrap", BundleEnum.Dungeons), transform.position + new Vector3(0, 300f, 0), Quaternion.identity);
			trapVisual.transform.parent = transform;
		}
	}

	public void DisabledTrap()
	{

	}
}
