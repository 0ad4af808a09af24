/*
 * Row in the save/load list for either one save file or a whole campaign. SetSaveFile records the
 * mode and fills in the flag art, name and info text. OnSelect asks for an overwrite confirmation
 * in save mode before the base selection runs. OnDelete asks for confirmation, then deletes the
 * file or campaign, reruns the save or load flow and calls the delete callback.
 */
using System;
using I2.Loc;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;
using Newtonsoft.Json;

public class SaveLoadListItem : GridListItem
{
    public bool IsSingleFile = true;
    public bool IsSaveState = true;

    public void OnDelete()
    {
        // Deleting a campaign names the guild and warns that every associated save is removed.
        string title = IsSingleFile ? "Delete File?" : "Delete Campaign?";
        string content = IsSingleFile ? "Are you sure you want to delete this save file?" : "Are you sure you want to delete every save file associated with this campaign (" + SaveFile.guildName + ")? Warning! This cannot be undone!";
        GenPop pop = PopupManager.Instance.SpawnSimpleGenPop(title, content);
        pop.AddButton("Delete", () =>
        {
            _delete();
            pop.Shutdown();
        });
        pop.AddCancelButton();
        pop.Show();
    }

    /// <summary>
    /// Runs only from the popup's Delete button. After deleting it calls SaveData in save mode or
    /// StartLoadDataFlow in load mode, then DeleteCB if one was given.
    /// </summary>
    void _delete()
    {
        if (IsSingleFile)
        {
            SaveLoadManager.Instance.DeleteSaveFile(SaveFile);
        }
        else
        {
            SaveLoadManager.Instance.DeleteCampaign(SaveFile);
        }
        if (IsSaveState)
        {
            SaveLoadManager.Instance.SaveData();
        }
        else //load
        {
            SaveLoadManager.Instance.StartLoadDataFlow();
        }
        if (DeleteCB != null) { DeleteCB(); }
    }

    public void SetSaveFile(SaveLoadManager.SaveHeaderObject header, int numFiles, bool isSave, GlobalPrefabs.LoadingScreenVisibleCB deleteCallback = null, bool showGuildName = false)
    {
        DeleteCB = deleteCallback;
        // A negative numFiles marks a single-file row. Zero or more marks a campaign row, and that
        // count appears in its info text.
        IsSingleFile = (numFiles < 0);
        IsSaveState = isSave;
        SaveFile = header;

        // flagBG and flagSigil index directly into the global art arrays, so they must be in
        // range.
        FlagBG.overrideSprite = GlobalPrefabs.Instance.CompanyFlagBG[header.flagBG].Art;
        FlagSigil.overrideSprite = GlobalPrefabs.Instance.CompanySigil[header.flagSigil].Art;

        string difficultyString = "";
        // Difficulties without a case leave the prefix empty.
        switch (SaveFile.difficulty)
        {
            case DifficultyPresetEnum.Adventurer:
                difficultyString = "Adventurer - ";
                break;
            case DifficultyPresetEnum.Mercenary:
                difficultyString = "Mercenary - ";
                break;
            case DifficultyPresetEnum.BattleHardened:
                difficultyString = "Battle-Hardened - ";
                break;
            case DifficultyPresetEnum.Warlord:
                difficultyString = " Warlord - ";
                break;
            case DifficultyPresetEnum.Emperor:
                difficultyString = " Emperor - ";
                break;
            default:
                break;
        }

        // The custom display name is used unless it is empty or showGuildName is set.
        string nameText = (header.customDisplayName == "" || showGuildName == true) ? SaveFile.guildName : header.customDisplayName;

        // Only single-file rows get the auto-save suffix, detected by "_auto" in the file name.
        if (IsSingleFile && header.fileName.Contains("_auto"))
        {
            Name.SetText(nameText + " (Auto Save)");
        }
        else
        {
            Name.SetText(nameText);
        }
        if (IsSingleFile)
        {
            // The value named seconds is playTime divided by 60, and minutes is that divided by 60
            // again. min takes the first value mod 60 and hr takes the whole part of the second.
            // Example: playTime 7500 gives 125, so min is "5" and hr is "2", shown as "2 hrs 5
            // mins".
            float seconds = SaveFile.playTime / 60f;
            float minutes = seconds / 60;
            string min = Mathf.Floor(seconds % 60f).ToString();
            string hr = Mathf.FloorToInt(minutes).ToString();
            if(min == "1")
            {
                min = "1 min";
            }
            else
            {
                min = min + " mins";
            }
            if (hr == "1")
            {
                hr = "1 hr";
            }
            else
            {
                hr = hr + " hrs";
            }
            Date.SetText(SaveFile.DateDisplay);
            // The day count is inclusive: a save on the adventure's first day shows day 1.
            Info.SetText(LocalizationManager.GetTranslation("tio_SaveFilePlayTime", ((1 + (SaveFile.daysSinceStartOfTime - SaveFile.firstDayOfAdventure)).ToString()), (hr + " " + min)));
        }
        else
        {
            Date.SetText(LocalizationManager.GetTranslation("tio_LastSave", SaveFile.DateDisplay));
            // Iron-man campaigns show the iron-man label in place of the file count.
            if (header.ironManMode == IronManMode.ENABLED)
            {
                Info.SetText(difficultyString + LocalizationManager.GetTranslation("tio_IronMan"));
            }
            else
            {
                Info.SetText(difficultyString + LocalizationManager.GetTranslation("tio_NumSaveFiles", numFiles.ToString()));

            }
        }
    }

    public override void OnSelect(PointerEventData eventData)
    {
        if (IsSaveState)
        {
            string title = "Overwrite Save?";
            string content = "Are you sure you want to overwrite the existing save data? This cannot be undone.";
            // Only save mode asks for confirmation. The base selection runs only inside the
            // Confirm Save action, so cancelling skips it.
            GenPop pop = PopupManager.Instance.SpawnSimpleGenPop(title, content, false);
            pop.AddButton("Confirm Save", () =>
            {
                pop.Shutdown();
                base.OnSelect(eventData);
            });
            pop.AddCancelButton();
            pop.Show();

        }
        else
        {
            base.OnSelect(eventData);
        }
    }

    [SerializeField]
    private Image FlagSigil;
    [SerializeField]
    private Image FlagBG;
    [SerializeField]
    private TextMeshProUGUI Name;
    [SerializeField]
    private TextMeshProUGUI Date;
    [SerializeField]
    private TextMeshProUGUI Info;
    [SerializeField]
    private GameObject BG;

    private SaveLoadManager.SaveHeaderObject SaveFile;
    private GlobalPrefabs.LoadingScreenVisibleCB DeleteCB;
}
