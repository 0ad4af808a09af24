/*
 * Base for screens that register named input actions with the shared input manager and keep those
 * registrations so they can be undone. It also fills a hint bar from its list of hints.
 * Registrations are dropped on enable, disable and close. Solo focus is claimed and released
 * through the HasSoloFocus setter, which keeps the local flag in step with the manager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InputHandlerBase : MonoBehaviour
{
	public List<TioInputRegister> Inputs = new List<TioInputRegister>();
	public List<HintObject> Hints = new List<HintObject>();

	[SerializeField]
	public HintBar HintBar;

	/// <summary>
	/// A screen that shows no input prompts clears this; UpdateHints then leaves the bar alone.
	/// </summary>
	protected bool NeedsHintBar = true;

	private bool mHasSoloFocus;

	public bool HasSoloFocus
	{
		get { return mHasSoloFocus; }
		set
		{
			// Clearing the flag skips the release when no manager instance exists.
			mHasSoloFocus = value;
			if (value)
			{
				TioInputManager.Instance.TakeSoloFocus(this);
			}
			else if (TioInputManager.HasInstance)
			{
				TioInputManager.Instance.ReleaseSoloFocus(this);
			}
		}
	}

	/// <summary>
	/// Starts from a clean set of registrations; subclasses add theirs after calling this.
	/// </summary>
	public virtual void OnEnable()
	{
		RemoveRegisteredInputs();
	}

	protected virtual void OnDisable()
	{
		RemoveRegisteredInputs();
		if (mHasSoloFocus)
		{
			HasSoloFocus = false;
		}
	}

	protected void RemoveRegisteredInputs()
	{
		// A null list is replaced with an empty one, and there are then no registrations to undo.
		if (Inputs == null)
		{
			Inputs = new List<TioInputRegister>();
			return;
		}
		if (TioInputManager.HasInstance)
		{
			foreach (TioInputRegister reg in Inputs)
			{
				TioInputManager.Instance.UnregisterInput(reg);
			}
		}
		Inputs.Clear();
	}

	protected void AddCloseOnCancel()
	{
		Inputs.Add(TioInputManager.Instance.RegisterInput("Cancel", HandleCloseOnCancel, this));
	}

	private bool HandleCloseOnCancel(string action, HandledInputObject inputValue)
	{
		// Closes the screen and returns true only for a pressed Cancel; any other action or value
		// returns false.
		if (action == "Cancel" && inputValue.AsBool)
		{
			OnCloseButton();
			return true;
		}
		return false;
	}

	/// <summary>
	/// Closing stops the screen's input at once, before subclasses tear it down.
	/// </summary>
	protected virtual void OnCloseButton()
	{
		RemoveRegisteredInputs();
		if (mHasSoloFocus)
		{
			HasSoloFocus = false;
		}
	}

	public virtual void SelectItem(GridListItem item)
	{
		if (item == null)
		{
			return;
		}
		if (item.TioSR != null)
		{
			item.TioSR.SetCurSelection(item);
		}
		else
		{
			item.SetCurSelection(true);
		}
	}

	public virtual void OnSliderValueChanged(Slider slider)
	{
		FModSounds.Instance.PlayOneShot(FModEvents.UiHover);
	}

	public virtual void UpdateHints()
	{
		if (!NeedsHintBar)
		{
			return;
		}
		if (HintBar == null)
		{
			// Falls back to a hint bar found among the children, inactive ones included, and keeps
			// it for later calls.
			HintBar = GetComponentInChildren<HintBar>(true);
		}
		if (HintBar == null)
		{
			return;
		}
		HintBar.ClearHints();
		if (Hints == null)
		{
			return;
		}
		foreach (HintObject hint in Hints)
		{
			HintBar.AddHint(hint.Input, hint.Text);
		}
	}

	public void RemoveHint(string input)
	{
		if (Hints != null)
		{
			Hints.RemoveAll(h => h.Input == input);
		}
		if (HintBar != null)
		{
			HintBar.RemoveHint(input);
		}
	}
}
