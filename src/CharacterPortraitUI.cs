/*
 * Passes pointer enter, exit and click on a character portrait to the linked PlayerStatsUI, keeps
 * IsMouseOver in step with the pointer, and fires the Damage animator trigger from RunAttackAnim.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CharacterPortraitUI : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    [SerializeField] Animator AnimController = default;
    [SerializeField] PlayerStatsUI TioPlayerStats = default;

    public bool IsMouseOver = false;

    public void RunAttackAnim()
    {
        AnimController.SetTrigger("Damage");
    }

    #region PointerEvents
    public virtual void OnPointerEnter(PointerEventData eventData)
    {
        IsMouseOver = true;
        TioPlayerStats.OnOver();
    }
    #endregion
    #region PointerEvents
    public virtual void OnPointerExit(PointerEventData eventData)
    {
        IsMouseOver = false;
        TioPlayerStats.OnOff(true);
    }
    #endregion

    public void OnPointerClick(PointerEventData eventData)
    {
        TioPlayerStats.OnClick(eventData);
    }
}
