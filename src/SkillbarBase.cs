/*
 * Drives a row of skill slots for the selected player character. Each slot is filled from that
 * character's combat-active skills and given an icon, a full or 30% opacity tint, tooltip text and
 * a usable flag. SetCurrentlySelectedCharacter is the entry point and rebuilds all twelve slots
 * whenever a good-guy character is passed in. DisableAbility, DisableAllAbilities and
 * DisablePassTurn afterwards dim only slots still tinted plain white. Awake must run before the
 * highlight methods, since it looks up the highlight and selection child transforms they tint, and
 * subclasses override those methods to change how the hovered or chosen slot is marked.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SkillbarBase : InputHandlerBase
{
    /// <summary>
    /// Slot widgets in bar order. The loops index 0 to TOTAL_SKILLS-1 and
    /// SetLegendaryItemAbilityVisible uses index 11, so the array needs at least twelve entries.
    /// </summary>
    [SerializeField]
    private SkillUI[] Skills;

    /// <summary>
    /// Child named AbilityHighlight, tinted to mark the hovered slot. HideHighlight and
    /// HighlightAbility use it directly, so the child must exist.
    /// </summary>
    protected Transform mAbilityHighlight;

    protected Transform mAbilitySelect;

    /// <summary>
    /// Set to null whenever the last character passed in was not a good guy.
    /// </summary>
    protected PlayerBaseClass CurrentlySelectedCharacter;

    /// <summary>
    /// Number of slots every loop walks; slots past the character's skill count are cleared rather
    /// than skipped.
    /// </summary>
    protected int TOTAL_SKILLS = 12;

    /// <summary>
    /// Both markers start transparent so nothing looks hovered or chosen before input arrives. A
    /// subclass overriding HideHighlight must set its own fields before calling this.
    /// </summary>
    public virtual void Awake()
    {
        mAbilityHighlight = transform.Find("AbilityHighlight");
        mAbilitySelect = transform.Find("AbilitySelect");
        HideHighlight();
        HideSelection();
    }

    /// <summary>
    /// Replaces the inherited hint list with an empty one and refills it through UpdateHints.
    /// </summary>
    private void SetHints()
    {
        Hints = new List<HintObject>();
        UpdateHints();
    }

    public override void OnEnable()
    {
        UpdateHints();
        base.OnEnable();
    }

    /// <summary>
    /// Only good-guy characters fill the bar; any other character just clears
    /// CurrentlySelectedCharacter and leaves the slots as they were. Slot i shows the character's
    /// i-th combat-active skill.
    /// </summary>
    public virtual void SetCurrentlySelectedCharacter(BaseClass character)
    {
        if (character.IsGoodGuy)
        {
            SetHints();
            CurrentlySelectedCharacter = character as PlayerBaseClass;
            List<BaseSkill> currentCharActiveSkills = CurrentlySelectedCharacter.GetCombatActiveSkills();

            for (int i = 0; i < TOTAL_SKILLS; i++)
            {
                SkillUI candidSkillUI = Skills[i];

                if (i < currentCharActiveSkills.Count)
                {
                    // The legendary-item slot is shown only when at least one equipped item has
                    // Unique rarity.
                    if (currentCharActiveSkills[i].IdName == "UseLegendaryItems")
                    {
                        candidSkillUI.SetActive(character.GetEquippedItems().FindAll(x => x.rarity == RarityTier.Unique).Count > 0);
                    }
                    Image abilityIcon = candidSkillUI.GetComponent<Image>();

                    bool isLocked = false;
                    if (currentCharActiveSkills[i] is PlayerSkill)
                    {
                        if (!((PlayerSkill)currentCharActiveSkills[i]).IsUnlocked)
                        {
                            isLocked = true;
                        }
                    }

                    // An empty icon name, or a name missing from AbilityArt, leaves the slot's
                    // current sprite in place.
                    if (currentCharActiveSkills[i].ResourceSkillIcon != "")
                    {
                        DynamicArt art = null;
                        if (DynamicDataManager.Instance.AbilityArt.TryGetValue(currentCharActiveSkills[i].ResourceSkillIcon, out art))
                        {
                            abilityIcon.overrideSprite = art.Art;
                        }
                    }

                    // True only when the skill may target an empty cell or the character is
                    // targetable, and the skill also finds a valid target from this character.
                    bool canTargetEntity = (currentCharActiveSkills[i].CanTargetEmptyCell || CurrentlySelectedCharacter.IsTargettable) 
                                            && currentCharActiveSkills[i].CheckForValidTargets(CurrentlySelectedCharacter);

                    bool isSkillUsable = currentCharActiveSkills[i].GetIsUsable();

                    // && binds tighter than ||, so full opacity means unlocked and either usable
                    // with a target or not disableable. Otherwise the first failing reason picks
                    // the dimmed look; an unusable skill keeps whatever ExtraToolTipInfo it
                    // already had.
                    if ((!isLocked && (isSkillUsable && canTargetEntity || !currentCharActiveSkills[i].CanBeDisabled)))
                    {
                        currentCharActiveSkills[i].ExtraToolTipInfo = "";
                        abilityIcon.color = new Color(1f, 1f, 1f, 1f);
                    }
                    else if (!canTargetEntity)
                    {
                        currentCharActiveSkills[i].ExtraToolTipInfo = "No targets in range";
                        abilityIcon.color = new Color(1f, 1f, 1f, .3f);
                    }
                    else if (!isSkillUsable)
                    {
                        abilityIcon.color = new Color(1f, 1f, 1f, .3f);
                    }

                    // Charge checks run last so they override the tooltip and tint chosen above. A
                    // skill at zero uses that can still be used gets a warning instead of being
                    // dimmed.
                    if (currentCharActiveSkills[i] is PlayerSkill)
                    {
                        PlayerSkill pSkill = currentCharActiveSkills[i] as PlayerSkill;
                        if (!pSkill.CanUseSkill)
                        {
                            currentCharActiveSkills[i].ExtraToolTipInfo = "No uses remaining";
                            abilityIcon.color = new Color(1f, 1f, 1f, .3f);
                        }
                        else if (pSkill.UsesRemaining == 0)
                        {
                            currentCharActiveSkills[i].ExtraToolTipInfo = "<color=red>Warning! You have spent all charges. Using this ability now you will take damage equal to 40% of your max health (ignores defense and any Damage Shields).</color>";
                        }
                    }

                    // Runs after ExtraToolTipInfo has been settled for this pass.
                    candidSkillUI.SetToolTipItemInfo(currentCharActiveSkills[i]);

                    // Check and make sure Pass Turn isn't disabled.
                    if (candidSkillUI.Skill != null)
                    {
                        // A Wait skill that cannot delay the turn is dimmed and skipped by
                        // continue, so neither the SetUsable below nor the tutorial and taunt
                        // check runs for this slot.
                        if (candidSkillUI.Skill.IdName == "Wait")
                        {
                            if (!(candidSkillUI.Skill as PassTurn).CanDelayTurn)
                            {
                                DisableAbility(candidSkillUI);
                                continue;
                            }
                            else
                            {
                                candidSkillUI.SetActive(true);
                                candidSkillUI.SetUsable(true);
                            }                            
                        }
                    }                  

                    // Usable needs a target or a non-disableable skill, plus GetIsUsable and
                    // unlocked; the CanUseSkill charge limit does not enter here.
                    candidSkillUI.SetUsable(((canTargetEntity || !currentCharActiveSkills[i].CanBeDisabled)) && currentCharActiveSkills[i].GetIsUsable() && !isLocked);
                }
                else
                {
                    candidSkillUI.SetToolTipItemInfo(null);
                    candidSkillUI.SetUsable(false);
                }

                // While a forced tutorial is active or the character is taunted, every slot is
                // dimmed again after each slot is set up.
                if (CombatEngineTIO.Instance.IsForcedTutorialActive || character.HasDebuff(ResistType.TAUNT))
                {
                    DisableAllAbilities();
                }
            }
        }
        else
        {
            CurrentlySelectedCharacter = null;
        }
    }

    public void SetLegendaryItemAbilityVisible(bool vis)
    {
        Skills[11].gameObject.SetActive(vis);
    }

    public void DisableAllAbilities()
    {
        for (int i = 0; i < TOTAL_SKILLS; i++)
        {
            DisableAbility(Skills[i]);
        }
    }

    public void DisablePassTurn()
    {
        for (int i = 0; i < TOTAL_SKILLS; i++)
        {
            SkillUI candidSkill = Skills[i];
            if (candidSkill.Skill.IdName == "Wait")
            {
                DisableAbility(candidSkill);
            }
        }
    }

    /// <summary>
    /// Acts only on a slot that has an override sprite and is still tinted plain white. Slots
    /// already dimmed or never given an icon are left alone, and repeat calls change nothing.
    /// </summary>
    private void DisableAbility(SkillUI ability)
    {
        Image abilityIcon = ability.GetComponent<Image>();
        if (abilityIcon.overrideSprite != null && abilityIcon.color == Color.white)
        {
            abilityIcon.color = new Color(1f, 1f, 1f, .3f);
            ability.SetUsable(false);
            ability.SetActive(false);
        }
    }

    public virtual void HideHighlight()
    {
        mAbilityHighlight.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
    }

    public virtual void HideSelection()
    {
        if (mAbilitySelect != null)
        {
            mAbilitySelect.GetComponentInChildren<Image>().color = new Color(1f, 1f, 1f, 0f);
        }
    }

    public virtual void ShowSelection(BaseSkill skill)
    {
        Debug.LogWarning("Need to update ShowSelection to show which ability is clicked!");
    }

    public virtual void HighlightAbility(SkillUI t)
    {
        // Makes the marker opaque and places it 16 units right and up from the slot's position.
        mAbilityHighlight.GetComponentInChildren<Image>().color = new Color(1f, 1f, 1f, 1f);

        mAbilityHighlight.transform.position = t.transform.position + new Vector3(16f, 16f, 0f);
    }
}
