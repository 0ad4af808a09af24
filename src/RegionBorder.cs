using UnityEngine;

/// <summary>
/// The outline (Art) and fill (ArtFill) of one city's region on the world map. The city is found
/// by the object's name when the simulation starts.
/// </summary>
public class RegionBorder : MonoBehaviour
{
	public SpriteRenderer Art;
	public SpriteRenderer ArtFill;
	public CityDetails City;

	public void OnSimStart()
	{
		if (City == null)
			City = RealmSimManager.Instance.GetCityDetails(name.ToLowerInvariant().Trim());
	}
}
