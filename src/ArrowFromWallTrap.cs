/*
 * Deals 10 piercing damage to the party leader, then destroys the trap's parent object.
 */
using UnityEngine;

public class ArrowFromWallTrap : MonoBehaviour
{
    void Start()
    {

    }

    public void DestroyObject()
    {
        PartyManager.Instance.GetLeader().TakeDamage(null, null, ResistType.PIERCING, 10f, null, false, false, true, false, false, true, false);
        Destroy(transform.parent.gameObject);
    }
}
