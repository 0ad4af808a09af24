/*
 * Debug panel that lists enemy ids in a dropdown and spawns the chosen one into the current combat
 * on one of four sides, passing the typed traits text along. A static flag records whether the
 * panel is up, and closing destroys the whole object.
 */
using System.Collections.Generic;
using I2.Loc;
using TIO;
using TIO.Quests;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DebugTestScreen : InputHandlerBase
{
    [SerializeField] private TextMeshProUGUI Header;
    [SerializeField] private TMP_Dropdown EnemyDropDown;
    [SerializeField] private Text Traits;

    /// <summary>
    /// Static so other code can read it without a reference; Awake sets it, and OnDisable clears
    /// it, which also runs when the object is destroyed on close.
    /// </summary>
    public static bool IS_DEBUG_SCREEN_VISIBLE = false;

    protected override void OnDisable()
    {
        IS_DEBUG_SCREEN_VISIBLE = false;
        base.OnDisable();
    }

    public void Awake()
    {
        IS_DEBUG_SCREEN_VISIBLE = true;
        Header.SetText("Debug");

        var list = new List<string>();
        // Walks the enum by numeric value from Skeleton up to but not including Unused1, so each
        // option's text is an enum name.
        for (var id = EnemyIds.Skeleton; id < EnemyIds.Unused1; ++id)
        {
            list.Add(id.ToString());
        }
        EnemyDropDown.ClearOptions();
        EnemyDropDown.AddOptions(list);
    }

    public void OnSpawnEnemyLeft()
    {
        // The spawn name is the selected option's text, which is the enum name; the side string
        // differs per button: left, right, up, down.
        QuestAndDialogueLoader.Instance.AddNpcDuringCombat(EnemyDropDown.options[EnemyDropDown.value].text, "left", Traits.text);
    }

    public void OnSpawnEnemyRight()
    {
        QuestAndDialogueLoader.Instance.AddNpcDuringCombat(EnemyDropDown.options[EnemyDropDown.value].text, "right", Traits.text);
    }

    public void OnSpawnEnemyTop()
    {
        QuestAndDialogueLoader.Instance.AddNpcDuringCombat(EnemyDropDown.options[EnemyDropDown.value].text, "up", Traits.text);
    }

    public void OnSpawnEnemyBottom()
    {
        QuestAndDialogueLoader.Instance.AddNpcDuringCombat(EnemyDropDown.options[EnemyDropDown.value].text, "down", Traits.text);
    }

    public override void OnEnable()
    {
        base.OnEnable();
        HasSoloFocus = true;
        TioInputManager.Instance.SetReticleVisible(true);
        UpdateHints();
    }

    public override void SelectItem(GridListItem item) { }

    public void OnClose()
    {
        OnCloseButton();
    }
    protected override void OnCloseButton()
    {
        base.OnCloseButton();
        Destroy(gameObject);
    }

    private bool HandleInput(string action, HandledInputObject inputValue)
    {
        return false;
    }
}
