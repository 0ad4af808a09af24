/*
 * Hides every bird under Birds within 500 units of a point, measured on x and y only.
 */
using UnityEngine;

public class WorldMapWeather : MonoBehaviour
{
	public ParticleSystem DragateRevealAnimation;
	public Transform Birds;

	public void KillBirds(Vector3 position)
	{
		if (Birds == null) return;
		foreach (Transform bird in Birds)
			if (Vector2.Distance(bird.position, position) < 500f)
				bird.gameObject.SetActive(false);
	}
}
