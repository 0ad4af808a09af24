/*
 * A click opens the guild's level-up screen for this character, but only when the character has
 * points to spend.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PlayerStatsUiLevelUpIcon : MonoBehaviour, IPointerClickHandler
{
    public BaseClass Character;

    public void OnPointerClick(PointerEventData eventData)
    {
        if (Character != null && Character.HasLevelUpPointsToSpend)
        {
            GuildManager.Instance.ShowLevelUpScreen(Character);
        }
    }
}
