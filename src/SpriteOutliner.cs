using UnityEngine;

public class SpriteOutliner : MonoBehaviour
{
	/// <summary>
	/// A power that covers the whole sprite: the overlay becomes a fill.
	/// </summary>
	public const float FILL_POWER = 100f;

	public Color OutlineColor = Color.white;
	public float Alpha = 1f;

	private SpriteRenderer mRenderer;

	private void Apply()
	{
		if (mRenderer == null)
		{
			mRenderer = GetComponent<SpriteRenderer>();
		}
		if (mRenderer != null)
		{
			mRenderer.color = new Color(OutlineColor.r, OutlineColor.g, OutlineColor.b, Alpha);
		}
	}

	public void SetColor(Color color)
	{
		OutlineColor = color;
		Alpha = color.a;
		Apply();
	}

	public void SetAlpha(float alpha)
	{
		Alpha = Mathf.Clamp01(alpha);
		Apply();
	}

	public void SetPower(float power)
	{
	}
}
