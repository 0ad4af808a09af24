using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base of every screen that takes input. A screen registers its actions with TioInputManager in
/// OnEnable and keeps them in Inputs; they are released again on disable. A screen with solo focus
/// is the only one that receives input until it lets go of the focus or is disabled. Hints lists
/// the input prompts shown in the screen's hint bar.
/// </summary>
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

	/// <summary>
	/// Gives every registration in Inputs back to the input manager and empties the list.
	/// </summary>
	protected void RemoveRegisteredInputs()
	{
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

	/// <summary>
	/// Makes the Cancel action close this screen through OnCloseButton.
	/// </summary>
	protected void AddCloseOnCancel()
	{
		Inputs.Add(TioInputManager.Instance.RegisterInput("Cancel", HandleCloseOnCancel, this));
	}

	private bool HandleCloseOnCancel(string action, HandledInputObject inputValue)
	{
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

	/// <summary>
	/// Marks the item as the current selection of its scroll list (or of itself when it is in no
	/// list). Screens override this to act on the choice.
	/// </summary>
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

	/// <summary>
	/// Shows Hints in the screen's hint bar: the assigned one, else one among the children.
	/// </summary>
	public virtual void UpdateHints()
	{
		if (!NeedsHintBar)
		{
			return;
		}
		if (HintBar == null)
		{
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

	/// <summary>
	/// Takes every hint for the input out of Hints and out of the hint bar.
	/// </summary>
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
