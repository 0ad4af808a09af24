using UnityEngine;

/// <summary>
/// Ambient world map effects: flocks of birds and the Dragate reveal.
/// </summary>
public class WorldMapWeather : MonoBehaviour
{
	public ParticleSystem DragateRevealAnimation;
	public Transform Birds;

	/// <summary>
	/// Birds within 500 units of the position are scared off for good.
	/// </summary>
	public void KillBirds(Vector3 position)
	{
		if (Birds == null) return;
		foreach (Transform bird in Birds)
			if (Vector2.Distance(bird.position, position) < 500f)
				bird.gameObject.SetActive(false);
	}
}
