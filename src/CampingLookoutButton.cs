/*
 * Runs one lookout slot, identified by Index. Selecting it opens a popup with one button for each
 * living party member, excluding the other slot's character. Hovering a name shows only that
 * member's stats panel. Choosing a name stores the character, relabels this button and reports the
 * choice to the camping screen.
 */
using I2.Loc;
using TMPro;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

public class CampingLookoutButton : 
  GridListItem,
  IPointerEnterHandler,
  IPointerClickHandler,
  IPointerExitHandler
{
  [SerializeField]
  private TextMeshProUGUI Text;
  public BaseClass Character;
  public CampingScreen Screen;
  public int Index;

  public override void Awake()
  {
    base.Awake();
    this.Text.SetText(LocalizationManager.GetTranslation("tio_Lookout"));
  }

  public override void OnSelect(PointerEventData eventData)
  {
    base.OnSelect(eventData);
    // ToList makes a copy, so the Remove calls below leave the party itself untouched.
    var list = PartyManager.Instance.GetCurrentAliveParty(false, true).ToList();

    // Index 1 drops Lookout0 when it is set; otherwise Lookout1 is dropped when set. For example,
    // Index 0 with Lookout1 assigned hides that character from this list.
    if (Index == 1 && Screen.Lookout0 != null)
      list.Remove(Screen.Lookout0);
    else if (Screen.Lookout1 != null)
      list.Remove(Screen.Lookout1);
    GenPop popup = PopupManager.Instance.SpawnGenPop(LocalizationManager.GetTranslation("tio_SelectLookout"), LocalizationManager.GetTranslation("tio_SelectLookoutMessage"));
    foreach (BaseClass bc in list)
    {
      // Each iteration captures its own bc, so every button acts on its own character.
      popup.AddButton(
        bc.CharacterInfo.FirstLastName,
        () => {
          foreach (var cc in PartyManager.Instance.GetCurrentAliveParty(false, true))
          {
            CombatEngineTIO.Instance.GetPlayerStatsUI(cc)?.OnOff(false);
          }
          Character = bc; 
          Text.SetText(bc.CharacterInfo.FirstLastName); 
          Screen.ChooseLookout(Index, bc); 
          popup.Shutdown();
        }, 
        () => {
          foreach (var cc in PartyManager.Instance.GetCurrentAliveParty(false, true))
          {
            CombatEngineTIO.Instance.GetPlayerStatsUI(cc)?.OnOff(false);
          }

          // All panels are switched off first, so only the hovered member's panel is highlighted.
          CombatEngineTIO.Instance.GetPlayerStatsUI(bc)?.OnOver();
        }, false);
    }

    // Cancel closes the popup without calling ChooseLookout, so Character and the label keep their
    // previous values.
    popup.AddCancelButton(
      () => 
      {
        foreach (var cc in PartyManager.Instance.GetCurrentAliveParty(false, true))
        {
          CombatEngineTIO.Instance.GetPlayerStatsUI(cc)?.OnOff(false);
        }
        popup.Shutdown();
      }, 
      () => {
        foreach (var cc in PartyManager.Instance.GetCurrentAliveParty(false, true))
        {
          // Like the other handlers, a member without a stats panel is skipped.
          CombatEngineTIO.Instance.GetPlayerStatsUI(cc)?.OnOff(false);
        }
      });

    popup.Show();
  }
}
