/*
 * Drives a bar meter. Each SetFillPercent call first cancels any running animation and sets the
 * label and tooltip. It then sets the fill at once, or tweens it over time in a coroutine.
 * FillPercent keeps the last clamped value, and isAnimating is true only while that coroutine
 * runs.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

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

	public void SetFillPercent(string label, float fromPercent, float toPercent, float animTime, string tooltip)
	{
		StopAnim();
		SetLabelAndTooltip(label, tooltip);
		SetFill(fromPercent);
		// An inactive object cannot start a coroutine, so a zero time or a hidden meter jumps
		// straight to the target.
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
		// Sets the exact target after the loop, whatever the tween's last value was.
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
		// Clamps to 0..1, e.g. 1.3 gives a full bar and FillPercent 1.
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
		// An empty tooltip removes any tooltip component, so a meter reused without a tooltip
		// shows none.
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
