/*
 * A health bar that follows an obstacle on screen and sizes its fill to the obstacle's share of
 * its starting health.
 */
using UnityEngine;

public class ObstacleHealthbarOverlay : MonoBehaviour
{
	public RectTransform HpContainer;
	public RectTransform HpBar;

	private CombatGridObstacle mObstacle;

	public void SetObstacle(CombatGridObstacle obstacle)
	{
		mObstacle = obstacle;
		UpdateHealth();
	}

	public void UpdateHealth()
	{
		if (mObstacle == null || HpBar == null || HpContainer == null)
		{
			return;
		}
		// The ratio is clamped to 0..1. A StartingHp of zero or less gives an empty bar instead of
		// dividing, and the bar's height follows the container's.
		float percent = mObstacle.StartingHp > 0 ? Mathf.Clamp01(mObstacle.Health / mObstacle.StartingHp) : 0f;
		HpBar.sizeDelta = new Vector2(percent * HpContainer.sizeDelta.x, HpContainer.sizeDelta.y);
	}

	private void LateUpdate()
	{
		if (mObstacle == null)
		{
			return;
		}
		// Runs after the frame's updates, moving the overlay to the screen position of the
		// obstacle's health-bar point.
		transform.position = Utility.GetScreenPositionFromWorldPosition(mObstacle.GetHealthbarPosition());
	}
}
