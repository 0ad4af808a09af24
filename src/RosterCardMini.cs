/*
 * Compact roster card that shows a character's first name, class icon with tooltip, level and XP
 * meter, and portrait. Its level-up icon is shown for living characters with unspent points. The
 * icon is hidden when the global event reports that this character finished levelling. Selecting
 * the card passes it to the screen given in SetCharacter.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;
using Newtonsoft.Json;

public class RosterCardMini : GridListItem
{
    public BaseClass Character { get; private set; }

    public void SetCharacter(BaseClass character, InputHandlerBase screen, bool showBG)
    {
        BaseScreen = screen;
        Character = character;

        // set name
        Name.SetText(character.CharacterInfo.FirstName);
        ExtraInfo.SetText(Character.ClassIcon);
        ExtraInfo.GetComponent<UiElementWithTooltip>().SetTooltip(Character.ClassNameDisplay);
        XpMeter.SetFillPercent(Character.CurrentCharacterLevel.ToString(), Character.GetXpToLevelPercent(), Character.GetXpTooltip());
        Portrait.SetCharacter(character);

        BG.SetActive(showBG);
        if (LevelUpIcon != null) {
            // Dead characters never show the icon, even if they still have points left.
            if (character.IsAlive && character.HasLevelUpPointsToSpend) {
                LevelUpIcon.SetActive(true);
            } else {
                LevelUpIcon.gameObject.SetActive(false);
            }
        }
    }

    void Instance_OnCharacterFinishedLevelingUp(BaseClass character)
    {
        // The match is by reference, so only the card for that exact character reacts.
        if (character == Character) {
            LevelUpIcon?.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The subscription exists only while the card is enabled. Disabled cards miss the event and
    /// rely on SetCharacter to refresh the icon.
    /// </summary>
    void OnEnable()
    {
        EventManager.Instance.OnCharacterFinishedLevelingUp += Instance_OnCharacterFinishedLevelingUp;
    }
    void OnDisable()
    {
        EventManager.Instance.OnCharacterFinishedLevelingUp -= Instance_OnCharacterFinishedLevelingUp;
    }

    /// <summary>
    /// SetCharacter must run first, or BaseScreen is null here.
    /// </summary>
    public override void OnSelect(PointerEventData eventData)
    {
        base.OnSelect(eventData);
        BaseScreen.SelectItem(this);
    }

    [SerializeField] private TextMeshProUGUI Name;
    [SerializeField] private TextMeshProUGUI ExtraInfo;
    [SerializeField] private TioMeter XpMeter;
    [SerializeField]
    private TioPortraits Portrait;
    [SerializeField] private GameObject BG;
    [SerializeField] private GameObject DisabledState;
    [SerializeField] private GameObject LevelUpIcon;

    [SerializeField]
    public GameObject SelectedHighlight;

    private InputHandlerBase BaseScreen;
}
