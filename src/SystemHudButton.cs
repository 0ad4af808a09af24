/*
 * A HUD button that shows its child named "Selection" while hovered. On click it opens the screen
 * or runs the action chosen by mId, through SystemsManager or CodexDatabase, then hides the
 * highlight. SystemUi also triggers these buttons by calling OnPointerClick(null) directly.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SystemHudButton : MonoBehaviour, IPointerEnterHandler, IPointerClickHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
{
    private GameObject mHighlight;

    public SystemHudItem mId;

    // Start is called before the first frame update
    private void Start()
    {
        // transform.Find returns null when the child is missing, so a button without a "Selection"
        // child throws here.
        mHighlight = transform.Find("Selection").gameObject;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        mHighlight.SetActive(true);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
    }

    public void OnPointerUp(PointerEventData eventData)
    {
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // A value of mId not listed here only clears the highlight.
        switch (mId)
        {
            case SystemHudItem.HUD_HISTORY:
                SystemsManager.Instance.ShowHistory();
                break;
            case SystemHudItem.HUD_UPGRADES:
                SystemsManager.Instance.ShowHideGuildManagementUpgradeScreen();
                break;
            case SystemHudItem.HUD_STORAGE:
                SystemsManager.Instance.ShowStorage();
                break;
            case SystemHudItem.HUD_REP:
                SystemsManager.Instance.ShowRep();
                break;
            case SystemHudItem.HUD_CODEX:
                CodexDatabase.Instance.ShowCodex("");
                break;
            case SystemHudItem.HUD_GUILD:
                SystemsManager.Instance.ShowHideGuildManagement();
                break;
            case SystemHudItem.HUD_INVENTORY:
                SystemsManager.Instance.ShowHideInventory();
                break;

            case SystemHudItem.HUD_SHEET:
                SystemsManager.Instance.ShowHideCharacterSystem();
                break;

            case SystemHudItem.HUD_JOURNAL:
                SystemsManager.Instance.ShowHideQuestJournal("");
                break;

            case SystemHudItem.HUD_OPTIONS:
                SystemsManager.Instance.ShowHideOptions();
                break;

            case SystemHudItem.HUD_EXIT_DUNGEON:
                SystemsManager.Instance.ExitCurrentDungeon();
                break;
        }

        // Hides the highlight after the click. The null argument is fine because OnPointerExit
        // does not read it.
        OnPointerExit(null);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        mHighlight.SetActive(false);
    }
}
