/*
 * Shows a level number in one TextMeshPro label.
 */
using TMPro;
using UnityEngine;

public class CharacterLevelObject : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI LevelText;

    public void SetLevel(int level)
    {
        LevelText.SetText(level.ToString());
    }
}
