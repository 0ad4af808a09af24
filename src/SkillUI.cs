/*
 * Drives one skillbar button for a combat skill. SetToolTipItemInfo binds the skill and draws its
 * attack or ally indicator, charge pips, out-of-charges warning and shortcut key. Update turns the
 * button inactive while combat is WAITING. SetActive and SetUsable arm a one-frame recheck so a
 * pointer already over the button gets its tooltip once it turns active or usable. Clicks reach
 * UseAbility, which only acts when the button is active and usable, the game is in combat and the
 * skill is not a locked player skill. Start must run first to find the combat engine and skillbar.
 */
using System;
using I2.Loc;
using TIO;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SkillUI : ShowHideOnMouseOver, IPointerClickHandler, IEventSystemHandler, IPointerDownHandler, IPointerUpHandler
{
	public BaseSkill Skill
	{
		get
		{
			return this.mSkill;
		}
	}

	/// <summary>
	/// Finds the engine on the "Systems"-tagged object and the skillbar by path; both objects must
	/// exist, or GetComponent is called on null. The button starts inactive until Update sees
	/// active combat.
	/// </summary>
	public void Start()
	{
		this.UiLayer = "UiTooltip";
		if (this.OutOfChargesWarning != null)
		{
			this.OutOfChargesWarning.SetActive(false);
		}
		this.mCombatEngine = GameObject.FindGameObjectWithTag("Systems").GetComponent<CombatEngineTIO>();
		this.mSkillbar = GameObject.Find("Canvas/CombatUI/Skillbar").GetComponent<SkillbarUI>();
		this.SetActive(false);
	}

	/// <summary>
	/// Subscriptions are paired with OnDisable, so disabled buttons stop reacting to rebinds and
	/// control-mode changes.
	/// </summary>
	public void OnEnable()
	{
		TioInputManager.rebindComplete += this.UpdateUI;
		EventManager.Instance.OnControlModeChanged += this.Instance_OnControlModeChanged;
	}

	/// <summary>
	/// Mouse and keyboard mode shows the bound shortcut; any other mode clears the label.
	/// </summary>
	private void Instance_OnControlModeChanged(bool isUsingMouseKeyboard)
	{
		if (this.ShortcutText != null)
		{
			if (isUsingMouseKeyboard)
			{
				this.UpdateUI();
				return;
			}
			this.ShortcutText.SetText("");
		}
	}

	public void OnDisable()
	{
		TioInputManager.rebindComplete -= this.UpdateUI;
		EventManager.Instance.OnControlModeChanged -= this.Instance_OnControlModeChanged;
	}

	private void UpdateUI()
	{
		if (this.ShortcutText != null)
		{
			this.ShortcutText.SetText(TioInputManager.Instance.GetShortCutKey(this).ToUpperInvariant());
		}
	}

	/// <summary>
	/// A null skill hides both indicators. For an unlocked player skill, pip i shows when i &lt;
	/// MaxUses, and its child 1 shows for spent charges. Example: MaxUses 3 with
	/// CurrentUsesRemaining 1 shows pips 0–2, with child 1 hidden on pip 0 and shown on pips 1–2. A
	/// locked skill hides the pip container, and non-player skills leave it untouched.
	/// </summary>
	public void SetToolTipItemInfo(BaseSkill baseSkill)
	{
		if (this.OffensiveIndicator != null)
		{
			this.OffensiveIndicator.gameObject.SetActive(baseSkill != null && !baseSkill.ForUseOnAlly);
			this.DefensiveIndicator.gameObject.SetActive(baseSkill != null && baseSkill.ForUseOnAlly);
		}
		this.mSkill = baseSkill;
		if (this.OutOfChargesWarning)
		{
			this.OutOfChargesWarning.SetActive(false);
		}
		if (this.NumChargesRemaining != null && this.mSkill != null && baseSkill is PlayerSkill)
		{
			PlayerSkill playerSkill = baseSkill as PlayerSkill;
			if (playerSkill.IsUnlocked)
			{
				this.NumChargesRemaining.gameObject.SetActive(true);
				for (int i = 0; i < this.NumChargesRemaining.childCount; i++)
				{
					if (i < playerSkill.UpgradeData.MaxUses)
					{
						this.NumChargesRemaining.GetChild(i).gameObject.SetActive(true);
						if (i < playerSkill.UpgradeData.CurrentUsesRemaining)
						{
							this.NumChargesRemaining.GetChild(i).GetChild(1).gameObject.SetActive(false);
						}
						else
						{
							this.NumChargesRemaining.GetChild(i).GetChild(1).gameObject.SetActive(true);
						}
					}
					else
					{
						this.NumChargesRemaining.GetChild(i).gameObject.SetActive(false);
					}
				}
				if (playerSkill.UsesRemaining == 0 && this.OutOfChargesWarning != null)
				{
					this.OutOfChargesWarning.SetActive(true);
				}
			}
			else
			{
				this.NumChargesRemaining.gameObject.SetActive(false);
			}
		}
		if (this.ShortcutText != null)
		{
			this.ShortcutText.SetText(TioInputManager.Instance.GetShortCutKey(this).ToUpperInvariant());
		}
	}

	/// <summary>
	/// The mouse-over recheck is used once and then cleared, so the tooltip is raised at most once
	/// per arming.
	/// </summary>
	public void Update()
	{
		if (this.mCombatEngine != null && this.mCombatEngine.IsCombatActive)
		{
			if (this.mCombatEngine.CurrentCombatState == CombatState.WAITING)
			{
				this.SetActive(false);
			}
			else
			{
				this.SetActive(true);
			}
		}
		if (this.mCheckForMouseOver)
		{
			this.mCheckForMouseOver = false;
			if (this.IsMouseOver)
			{
				this.OnMouseOverEvent();
			}
		}
	}

	/// <summary>
	/// Only true on an ally's turn for a locked player skill; on an enemy turn it is always false.
	/// </summary>
	public bool IsLocked()
	{
		BaseClass currentCharactersTurn = CombatEngineTIO.Instance.GetCurrentCharactersTurn();
		if (currentCharactersTurn.IsGoodGuy)
		{
			return this.mSkill.IsPlayerSkill && !(this.mSkill as PlayerSkill).IsUnlocked;
		}
		return false;
	}

	/// <summary>
	/// After the base enter handler runs, mLoadedObject is moved to (-50, 50) and the skillbar
	/// highlights this button. The engine's mouse-over hook runs only when the skill is usable.
	/// </summary>
	public virtual void OnMouseOverEvent()
	{
		if (CombatEngineTIO.Instance.IsCurrentTurnAlly && this.mSkill != null && (!this.mSkill.IsPlayerSkill || (this.mSkill as PlayerSkill).IsUnlocked) && CombatEngineTIO.Instance.CurrentCombatState != CombatState.WAITING)
		{
			base.OnPointerEnter(null);
			this.mLoadedObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(-50f, 50f);
			this.mSkillbar.HighlightAbility(this);
			if (this.mIsUsable)
			{
				CombatEngineTIO.Instance.SkillUiMouseOver(this.mSkill);
			}
		}
	}

	/// <summary>
	/// Arms the recheck only on a change from unusable to usable. For player skills, usable is
	/// further limited by CanUseSkill. The colour is set to white here but never reset here.
	/// </summary>
	public void SetUsable(bool isUsable)
	{
		if (this.mActive && isUsable && this.IsMouseOver && SystemsManager.Instance.StateManager.CurrentGameState == GameState.Combat && CombatEngineTIO.Instance.GetCurrentCharactersTurn().IsGoodGuy && (!this.mSkill.IsPlayerSkill || (this.mSkill as PlayerSkill).IsUnlocked))
		{
			this.OnMouseOverEvent();
		}
		this.mCheckForMouseOver = (isUsable && !this.mIsUsable);
		this.mIsUsable = isUsable;
		if (this.mIsUsable && this.mSkill is PlayerSkill)
		{
			this.mIsUsable = (this.mSkill as PlayerSkill).CanUseSkill;
		}
		if (this.mActive && this.mIsUsable)
		{
			base.GetComponent<Image>().color = Color.white;
		}
	}

	public void SetActive(bool active)
	{
		this.mCheckForMouseOver = (active && !this.mActive);
		this.mActive = active;
		if (this.mActive && this.mIsUsable)
		{
			base.GetComponent<Image>().color = Color.white;
		}
	}

	public override void OnPointerEnter(PointerEventData eventData)
	{
		this.IsMouseOver = true;
		if (this.mActive && this.mSkill != null && SystemsManager.Instance.StateManager.CurrentGameState == GameState.Combat && CombatEngineTIO.Instance.GetCurrentCharactersTurn().IsGoodGuy && (!this.mSkill.IsPlayerSkill || (this.mSkill as PlayerSkill).IsUnlocked))
		{
			this.OnMouseOverEvent();
		}
	}

	public void OnPointerDown(PointerEventData eventData)
	{
	}

	public override void OnPointerUp(PointerEventData eventData)
	{
		base.OnPointerUp(eventData);
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		this.UseAbility();
	}

	/// <summary>
	/// Destroys any tooltip object before handing the skill to the engine.
	/// </summary>
	public virtual void UseAbility()
	{
		if (this.mActive && this.mIsUsable && SystemsManager.Instance.StateManager.CurrentGameState == GameState.Combat && this.mSkill != null && (!this.mSkill.IsPlayerSkill || (this.mSkill as PlayerSkill).IsUnlocked))
		{
			if (this.mLoadedObject != null)
			{
				UnityEngine.Object.Destroy(this.mLoadedObject);
			}
			this.mCombatEngine.UseAbility(this.mSkill);
			FModSounds.Instance.PlayOneShot(FModEvents.MouseClick, null);
		}
	}

	/// <summary>
	/// The exit hook fires only under the same usable and unlocked rule that the enter path
	/// applies.
	/// </summary>
	public override void OnPointerExit(PointerEventData eventData)
	{
		this.IsMouseOver = false;
		base.OnPointerExit(eventData);
		if (this.mActive && this.mSkillbar != null)
		{
			this.mSkillbar.HideHighlight();
			if (this.mIsUsable && this.mSkill != null && (!this.mSkill.IsPlayerSkill || (this.mSkill as PlayerSkill).IsUnlocked))
			{
				CombatEngineTIO.Instance.SkillUiMouseExit(this.mSkill);
			}
		}
	}

	public int AbilityIndex = -1;

	[SerializeField]
	private TextMeshProUGUI ShortcutText;

	[SerializeField]
	private Transform NumChargesRemaining;

	[SerializeField]
	private GameObject OutOfChargesWarning;

	[SerializeField]
	private Image OffensiveIndicator;

	[SerializeField]
	private Image DefensiveIndicator;

	private CombatEngineTIO mCombatEngine;

	/// <summary>
	/// Cleared by Update during WAITING; UseAbility and the hover highlight need it set.
	/// </summary>
	private bool mActive = true;

	private bool mIsUsable = true;

	private SkillbarUI mSkillbar;

	private BaseSkill mSkill;

	public bool UseLargeHighlight = true;

	public bool IsMouseOver;

	/// <summary>
	/// One-frame flag set by SetActive or SetUsable and consumed in Update.
	/// </summary>
	private bool mCheckForMouseOver;
}
