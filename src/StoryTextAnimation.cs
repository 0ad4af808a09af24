/*
 * Plays a paged intro story screen whose pages fade in one at a time as the player presses to
 * continue. Start resets the visuals, picks the continue prompt for controller or keyboard, and
 * starts _startAnim. _startAnim waits a second, may swap in the alternate pages, starts music and
 * asks for the first page. ShowNextText is the one way to advance. It ignores requests while a
 * page animates or the container is not fully shown. Past the last page, it fades out and runs
 * _exit, which hands the finished callback to the loading screen.
 */
using System;
using System.Collections;
using TinyTween;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public class StoryTextAnimation : MonoBehaviour
{
	private void Start()
	{
		this.ContinueTextGroup.alpha = 0f;
		this.ScrollingText.SetText("");
		// The background starts fully transparent. _startAnim raises its alpha to 0.2 over 6
		// seconds, and _exit lowers it back to 0.
		this.BG.color = new Color(0.2f, 0.2f, 0.2f, 0f);
		Text = new string[] {"In an era all but forgotten, the Gods once lived alongside humanity in the heart of Caelum. However, an unknown cataclysmic event plunged the world into a dark age. History was lost to time, and so too were the Gods. In their absence, a rebuilding humanity was left to contend with the emergence of a great being of darkness from the Void.\n\nEvery few decades, in an event called the Scourge, the dragon's arrival would bring death and disease to the land. Those afflicted by the dragon's blight would lose their minds and bodies as they slowly became abominations of flesh, and outcasts to society known as the Blighted.", "Despite centuries of effort from the Vanguard Order and the realm's greatest heroes, no lasting victory against the dragon could be achieved.\n\nHumanity has now come to accept the inevitability of the Scourge as part of life. Enduring, or in some cases thriving despite it. With whispers of an impending Scourge circulating, you and your company find yourselves in a burial crypt not far from the city of Andilon. A simple retrieval of smuggled supplies, or at least that's what your employer had promised..."};
		if (TioInputManager.UsingController)
		{
			ContinueText.SetText("Press <sprite name=\"XboxOne-a\"> to continue");
		}
		else
		{
			ContinueText.SetText("Press any key to continue");
		}
		StartCoroutine(_startAnim());
	}

	private IEnumerator _startAnim()
	{
		FModSounds.Instance.StopMusic();
		yield return new WaitForSeconds(1);

		// SkippingPrologue must be set before the one-second wait ends, because the page array is
		// swapped only here.
		if(SkippingPrologue){
			Text = new string[] {"In an era all but forgotten, the Gods once lived alongside humanity in the heart of Caelum. However, an unknown cataclysmic event plunged the world into a dark age. History was lost to time, and so too were the Gods. In their absence, a rebuilding humanity was left to contend with the emergence of a great being of darkness from the Void.\n\nEvery few decades, in an event called the Scourge, the dragon's arrival would bring death and disease to the land. Those afflicted by the dragon's blight would lose their minds and bodies as they slowly became abominations of flesh, and outcasts to society known as the Blighted.", "Despite centuries of effort from the Vanguard Order and the realm's greatest heroes, no lasting victory against the dragon could be achieved." +
	"Humanity has now come to accept the inevitability of the Scourge as part of life. Enduring, or in some cases thriving despite it.\n\nBetrayed and left for dead by those you once trusted, the remnants of your company were able to regroup and rebuild in the city of Andilon, assisting the local forces in their time of need." +
	"With your coffers filled and the worst of the Scourge behind you, thoughts of vengeance are once again at the forefront of your collective minds."};
		}
		FModSounds.Instance.PlayMusic(FModEvents.CampingTheme);
		// The first page shows here only if ContainerAlpha is already 1 and the intro loading flow
		// flag is off. Otherwise it waits for player input.
		ShowNextText();
		ColorTween colorT = new ColorTween();
		colorT.Start(new Color(0.2f, 0.2f, 0.2f, 0f),new Color(0.2f, 0.2f, 0.2f, 0.2f),6f,ScaleFuncs.Linear);
		while(colorT.State == TweenState.Running)
		{
			colorT.Update(Time.deltaTime);
			BG.color = colorT.CurrentValue;
			yield return null;
		}
		yield break;
	}

	public void SetFinishedCallback(StoryTextAnimation.FinishedFunc callback)
	{
		this.Callback = callback;
	}

	private IEnumerator _exit()
	{
		ColorTween colorT = new ColorTween();
		// The fade starts from the current alpha, so exiting partway through the fade-in still
		// goes smoothly to 0 over 3 seconds.
		colorT.Start(new Color(0.2f, 0.2f, 0.2f,BG.color.a),new Color(0.2f, 0.2f, 0.2f, 0f),3f,ScaleFuncs.Linear);
		while(colorT.State == TweenState.Running)
		{
			colorT.Update(Time.deltaTime);
			BG.color = colorT.CurrentValue;
			yield return null;
		}	
		// _ReadyToLeave, and with it the finished callback, is passed to the loading screen
		// instead of being called here.
		GlobalPrefabs.Instance.ShowLoadingScreen(new GlobalPrefabs.LoadingScreenVisibleCB(this._ReadyToLeave));
		FModSounds.Instance.StopMusic();
		yield break;
	}

	private void _ReadyToLeave()
	{
        // ShowNextText starts the exit path only when Callback is non-null, and this call relies
        // on that.
        Callback();
	}

	public void ShowNextText()
	{
		// These guards drop input that arrives during a page change, while the container is not
		// fully visible, or while the intro loading flow runs.
		if (!Loader.Instance.DoingIntroLoadingFlow && this.ContainerAlpha.alpha == 1f && !this.doingAnim)
		{
			if (this.CurTextIndex >= this.Text.Length)
			{
				// We are at the end of the intro 
				if (Callback != null)
				{
                    // Setting DoingIntroLoadingFlow inside the fade-out callback makes later
                    // ShowNextText calls return at once. If no callback is set, the last page
                    // simply stays on screen.
                    Loader.Instance.FadeOut(delegate () { this.StartCoroutine(_exit()); Loader.Instance.DoingIntroLoadingFlow = true;});
				}
				return;
			}
			this.StartCoroutine(this._goToNextText());
		}
	}

	private IEnumerator _goToNextText()
	{
		// doingAnim stays true for the whole sequence, about 5.8 seconds: a 0.3 s prompt fade-out,
		// 2 s fade-out, 2 s fade-in, 1 s pause and 0.5 s prompt fade-in.
		this.doingAnim = true;
		FloatTween tween = new FloatTween();
		tween.Start(this.ContinueTextGroup.alpha, 0f, 0.3f, ScaleFuncs.Linear);
		while (tween.State == TweenState.Running)
		{
			tween.Update(Time.deltaTime);
			this.ContinueTextGroup.alpha = tween.CurrentValue;
			yield return null;
		}
		tween = new FloatTween();
		tween.Start(1f, 0f, 2f, ScaleFuncs.Linear);
		while (tween.State == TweenState.Running)
		{
			tween.Update(Time.deltaTime);
			this.ContainerAlpha.alpha = tween.CurrentValue;
			yield return null;
		}
		// The page is swapped while the container is fully transparent. The index advances here,
		// so ShowNextText's end check sees how many pages have already been shown.
		this.ScrollingText.SetText(this.Text[this.CurTextIndex++]);
		tween = new FloatTween();
		tween.Start(0f, 1f, 2f, ScaleFuncs.Linear);
		while (tween.State == TweenState.Running)
		{
			tween.Update(Time.deltaTime);
			this.ContainerAlpha.alpha = tween.CurrentValue;
			yield return null;
		}
		yield return new WaitForSeconds(1f);
		tween = new FloatTween();
		tween.Start(0f, 1f, 0.5f, ScaleFuncs.Linear);
		while (tween.State == TweenState.Running)
		{
			tween.Update(Time.deltaTime);
			this.ContinueTextGroup.alpha = tween.CurrentValue;
			yield return null;
		}
		this.doingAnim = false;
		yield break;
	}

	private void Update()
	{
		// Any key, a left click or gamepad A asks to advance; the guards in ShowNextText discard
		// presses that arrive mid-animation.
		if ((Keyboard.current != null && (Keyboard.current.anyKey.wasPressedThisFrame || Mouse.current.leftButton.wasPressedThisFrame)) || (Gamepad.current != null && Gamepad.current.aButton.wasPressedThisFrame))
		{
			this.ShowNextText();
		}
	}

	[SerializeField]
	private TextMeshProUGUI ScrollingText;

	[SerializeField]
	private Image BG;

	[SerializeField]
	private CanvasGroup ContainerAlpha;

	[SerializeField]
	private CanvasGroup ContinueTextGroup;

	[SerializeField]
	private TextMeshProUGUI ContinueText;

	private string[] Text;

	private int CurTextIndex;

	private StoryTextAnimation.FinishedFunc Callback;

	public bool SkippingPrologue = false;

	private bool doingAnim;

	public delegate void FinishedFunc();
}
