/*
 * Base for world-map path nodes. It hides the node's sprite at start, sets up event-capable nodes
 * and forwards pointer events to virtual handlers that do nothing by default.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TravelPathNodeBase : MonoBehaviour
{

}

public class TravelPathNode : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
	public bool CanClickToTravelTo;
	public bool CanTriggerEvents;
	public bool CanTriggerEncounters;
	public bool IsNodeOnWater;
	public bool IsDungeonTravelpath = false;
    public WorldMapTerrainType Terrain;

    protected virtual void Start()
	{
		SpriteRenderer a = this.GetComponent<SpriteRenderer>();
		if (a != null)
		{
			a.enabled = false;
		}

		// Nodes that can raise events or encounters are registered with WorldInfo and given a
		// trigger box.
		if (this.CanTriggerEvents || CanTriggerEncounters)
		{
			WorldInfo.Instance.NodesWithPotentialEvents.Add(this);

			BoxCollider2D box = GetComponent<BoxCollider2D>();
			if (box == null)
			{
				box = this.gameObject.AddComponent<BoxCollider2D>();
				box.isTrigger = true;
			}

			// An existing box keeps its own isTrigger setting but is always resized to 3 by 3.
			box.size = new Vector2(3f, 3f);
		}
    }

    /// <summary>
    /// Snow, Sand and Marsh map to their own tilesets; every other terrain uses plains.
    /// </summary>
    public TileSetType GetRegionalTileset()
    {
        switch (this.Terrain)
        {
            case WorldMapTerrainType.Snow:
                return TileSetType.snow;
            case WorldMapTerrainType.Sand:
                return TileSetType.sand;
            case WorldMapTerrainType.Marsh:
                return TileSetType.marsh;
            default:
                return TileSetType.plains;
        }
    }

    public virtual void OnPointerClick(PointerEventData eventData)
    {

    }

	public virtual void OnPointerEnter(PointerEventData eventData)
	{
	}

	public virtual void OnPointerExit(PointerEventData eventData)
	{
	}
}
