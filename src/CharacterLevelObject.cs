using TMPro;
using UnityEngine;

/// <summary>
/// The level badge of a character card.
/// </summary>
public class CharacterLevelObject : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI LevelText;

    public void SetLevel(int level)
    {
        LevelText.SetText(level.ToString());
    }
}
