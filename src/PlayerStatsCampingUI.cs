/*
 * A party member's panel in camp. The name and portrait are set once, and the health text is
 * rewritten every frame.
 */
using TMPro;
using UnityEngine;

public class PlayerStatsCampingUI : MonoBehaviour
{
    public BaseClass mCharacter;

    [SerializeField] private TextMeshProUGUI CharacterName;
    [SerializeField] private TioPortraits Portrait;
    [SerializeField] private TextMeshProUGUI Health;

    /// <summary>
    /// Activates the panel. Update reads mCharacter with no null check, so a character has to be
    /// set first.
    /// </summary>
    public void SetCharacter(BaseClass character)
    {
        mCharacter = character;
        gameObject.SetActive(true);
        CharacterName.SetText(character.CharacterInfo.FirstLastName);
        Portrait.SetCharacter(character);
    }

    // The rest heals the party while the camp stands.
    private void Update()
    {
        Health.SetText(mCharacter.GetSubStatDisplayValueOverMax(CharacterEnums.CharacterSubStats.HP));
    }
}
