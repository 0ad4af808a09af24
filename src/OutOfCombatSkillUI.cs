/*
 * A skill icon in a screen that uses skills outside combat. It shows the skill's tooltip and greys
 * itself out when the skill can't be used. On a click it reports itself to the UseItemUi above it
 * and shows its selected frame. SetToolTipItemInfo must run first, because SetInactiveState and
 * clicks both read Skill.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class OutOfCombatSkillUI : MonoBehaviour, IPointerClickHandler, IPointerExitHandler
{
    [SerializeField] private GameObject SelectedFrame;
    [SerializeField] private UiElementWithTooltip Tooltip;

    public BaseSkill Skill { get; private set; }

    private bool mUsable;

    public void SetToolTipItemInfo(BaseSkill skill)
    {
        Skill = skill;
        if (Tooltip != null)
        {
            // The tooltip puts the skill's name and basic description on two lines.
            Tooltip.SetTooltip(skill.Name + "\n" + skill.BasicDescription);
        }
    }

    public void SetInactiveState()
    {
        // A skill that is not a PlayerSkill always counts as usable. A PlayerSkill counts as
        // usable only while CanUseSkill is true.
        mUsable = !(Skill is PlayerSkill) || (Skill as PlayerSkill).CanUseSkill;
        GetComponent<Image>().color = mUsable ? Color.white : Color.gray;
        // Also hides the selected frame, so this call resets the icon completely.
        UnSelect();
    }

    public void UnSelect()
    {
        if (SelectedFrame != null)
        {
            SelectedFrame.SetActive(false);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // An unusable or empty icon ignores clicks entirely, and it is never selected.
        if (!mUsable || Skill == null)
            return;
        GetComponentInParent<UseItemUi>().AbilitySelected(this);
        if (SelectedFrame != null)
        {
            SelectedFrame.SetActive(true);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (Tooltip != null)
        {
            Tooltip.HoverOff();
        }
    }
}
