using UnityEngine;

/// <summary>
/// Resizes this cover every frame to a square matching the Inventory's slotSize, four parents above
/// it.
/// </summary>
public class SlotCover : MonoBehaviour {

    private Inventory inv;
    private RectTransform rT;

	void Start () {
        inv = transform.parent.parent.parent.parent.GetComponent<Inventory>();
        rT = GetComponent<RectTransform>();

	}
	
	// Update is called once per frame
	void Update () {
        rT.sizeDelta = new Vector3(inv.slotSize, inv.slotSize);
	}
}
