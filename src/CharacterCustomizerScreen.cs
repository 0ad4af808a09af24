/*
 * Edits one character's portrait and name in a popup. SetCharacter must run first: it snapshots
 * the portrait customizations and both names so OnCancel can put them back. Portrait steps are
 * written straight onto the character and shown at once. Names are only written in OnAccept. Both
 * OnAccept and OnCancel destroy the popup.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CharacterCustomizerScreen : MonoBehaviour
{
    public BaseGuildManagementScreen Screen;

    [SerializeField] private TioPortraits Portrait;
    [SerializeField] private TextInput FirstNameInput;
    [SerializeField] private TextInput LastNameInput;

    private BaseClass mCharacter;
    private Dictionary<PortraitLayerEnum, string> mOriginalCustomizations;
    private string mOriginalFirstName;
    private string mOriginalLastName;

    public void SetCharacter(BaseClass character)
    {
        mCharacter = character;
        // A copy, so stepping options later does not alter the snapshot.
        mOriginalCustomizations = new Dictionary<PortraitLayerEnum, string>(character.PortraitCustomizations);
        mOriginalFirstName = character.CharacterInfo.FirstName;
        mOriginalLastName = character.CharacterInfo.LastName;
        FirstNameInput.SetDisplayText(mOriginalFirstName);
        LastNameInput.SetDisplayText(mOriginalLastName);
        Portrait.SetCharacter(character);
    }

    public void NextOption(int layer)
    {
        StepOption((PortraitLayerEnum)layer, 1);
    }

    public void PrevOption(int layer)
    {
        StepOption((PortraitLayerEnum)layer, -1);
    }

    private void StepOption(PortraitLayerEnum layer, int step)
    {
        // Option ids for this layer of the character's face type, sorted so stepping always walks
        // them in the same order.
        List<string> ids = DynamicDataManager.Instance.PortraitCustomizationImages[mCharacter.PortraitFaceTypeId].Images[layer].Keys.OrderBy(k => k).ToList();
        if (ids.Count == 0)
        {
            return;
        }
        string current;
        mCharacter.PortraitCustomizations.TryGetValue(layer, out current);
        int index = ids.IndexOf(current);
        // Wraps both ways: with 3 ids, stepping -1 from index 0 gives (0 - 1 + 3) % 3 = 2. A
        // current value that is missing or not in the list gives index -1, which jumps to the
        // first id instead of stepping.
        index = index < 0 ? 0 : (index + step + ids.Count) % ids.Count;
        mCharacter.PortraitCustomizations[layer] = ids[index];
        Portrait.SetCharacter(mCharacter);
    }

    public void OnRandomize()
    {
        mCharacter.ResetDefaultPortrait();
        Portrait.SetCharacter(mCharacter);
    }

    public void OnAccept()
    {
        string firstName = FirstNameInput.GetDisplayText().Trim();
        string lastName = LastNameInput.GetDisplayText().Trim();
        // An empty or whitespace-only entry keeps the old name rather than clearing it.
        if (firstName.Length > 0)
        {
            mCharacter.CharacterInfo.FirstName = firstName;
        }
        if (lastName.Length > 0)
        {
            mCharacter.CharacterInfo.LastName = lastName;
        }
        if (Screen != null)
        {
            Screen.RefreshPage();
        }
        Destroy(gameObject);
    }

    public void OnCancel()
    {
        // Replaces the dictionary with a fresh copy of the snapshot, so every portrait step taken
        // in the popup is undone.
        mCharacter.PortraitCustomizations = new Dictionary<PortraitLayerEnum, string>(mOriginalCustomizations);
        mCharacter.CharacterInfo.FirstName = mOriginalFirstName;
        mCharacter.CharacterInfo.LastName = mOriginalLastName;
        Destroy(gameObject);
    }
}
