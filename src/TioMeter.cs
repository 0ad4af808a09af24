using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A bar meter with a label (a level, a reputation standing ...) and an optional hover tooltip.
/// The fill runs from 0 to 1 and can be animated from one value to another.
/// </summary>
public class TioMeter : MonoBehaviour
{
	[SerializeField]
	public Image Fill;
	[SerializeField]
	public TextMeshProUGUI Label;

	public float FillPercent { get; private set; }
	public bool isAnimating { get; private set; }

	private Coroutine mAnim;

	public void SetFillPercent(string label, float percent, string tooltip = "")
	{
		StopAnim();
		SetLabelAndTooltip(label, tooltip);
		SetFill(percent);
	}

	/// <summary>
	/// Fills from one value to the other over animTime seconds; isAnimating holds until it is done.
	/// </summary>
	public void SetFillPercent(string label, float fromPercent, float toPercent, float animTime, string tooltip)
	{
		StopAnim();
		SetLabelAndTooltip(label, tooltip);
		SetFill(fromPercent);
		if (animTime <= 0f || !gameObject.activeInHierarchy)
		{
			SetFill(toPercent);
			return;
		}
		isAnimating = true;
		mAnim = StartCoroutine(_animate(fromPercent, toPercent, animTime));
	}

	private IEnumerator _animate(float from, float to, float time)
	{
		TinyTween.FloatTween tween = new TinyTween.FloatTween();
		tween.Start(from, to, time, TinyTween.ScaleFuncs.SineEaseInOut);
		while (tween.State == TinyTween.TweenState.Running)
		{
			tween.Update(Time.deltaTime);
			SetFill(tween.CurrentValue);
			yield return null;
		}
		SetFill(to);
		isAnimating = false;
		mAnim = null;
	}

	private void StopAnim()
	{
		if (mAnim != null)
		{
			StopCoroutine(mAnim);
			mAnim = null;
		}
		isAnimating = false;
	}

	private void SetFill(float percent)
	{
		FillPercent = Mathf.Clamp01(percent);
		if (Fill != null)
		{
			Fill.fillAmount = FillPercent;
		}
	}

	private void SetLabelAndTooltip(string label, string tooltip)
	{
		if (Label != null)
		{
			Label.SetText(label);
		}
		UiElementWithTooltip tt = GetComponent<UiElementWithTooltip>();
		if (!string.IsNullOrEmpty(tooltip))
		{
			if (tt == null)
			{
				tt = gameObject.AddComponent<UiElementWithTooltip>();
			}
			tt.SetTooltip(tooltip);
		}
		else if (tt != null)
		{
			Destroy(tt);
		}
	}
}
