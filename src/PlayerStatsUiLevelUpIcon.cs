using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The level-up marker on a character's panel; clicking it opens the level-up screen for that
/// character.
/// </summary>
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
