/*
 * Fills the guild's monthly report panel. Awake sets the localized labels once, hides the
 * portraits of vacant council seats and then fills the figures. UpdateOverview copies the latest
 * report from GuildManager into the text fields, and it can be called again later to refresh the
 * figures without redoing labels or portraits.
 */
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GuildMonthlyReportOverview : MonoBehaviour
{
    public TextMeshProUGUI AdviserTitle;
    public TextMeshProUGUI AdviserText;

    public TextMeshProUGUI BattlemasterTitle;
    public TextMeshProUGUI BattlemasterText;

    public TextMeshProUGUI EmissaryTitle;
    public TextMeshProUGUI EmissaryText;

    public TextMeshProUGUI SpymasterTitle;
    public TextMeshProUGUI SpymasterText;

    public TextMeshProUGUI MissionsHeader;
    public TextMeshProUGUI RenownHeader;

    public TextMeshProUGUI CompletedText;
    public TextMeshProUGUI CompletedValue;

    public TextMeshProUGUI AttemptedText;
    public TextMeshProUGUI AttemptedValue;

    public TextMeshProUGUI AbortedText;
    public TextMeshProUGUI AbortedValue;

    public TextMeshProUGUI FailedText;
    public TextMeshProUGUI FailedValue;

    public TextMeshProUGUI EarnedText;
    public TextMeshProUGUI EarnedValue;

    public TextMeshProUGUI UnspentText;
    public TextMeshProUGUI UnspentValue;

    public TextMeshProUGUI TotalRenown; 

    public Image AdviserPortait; 
    public Image BattlemasterPortait;
    public Image EmissaryPortait; 
    public Image SpymasterPortait;

    /// <summary>
    /// Every serialized reference must be assigned, since each is used without a null check. Only
    /// the Battlemaster, Emissary and Spymaster portraits depend on a filled seat; the Adviser
    /// portrait is never touched here.
    /// </summary>
    public void Awake()
    {
        AdviserTitle.SetText(ScriptLocalization.tio_Adviser);
        BattlemasterTitle.SetText(ScriptLocalization.tio_Battlemaster);
        EmissaryTitle.SetText(ScriptLocalization.tio_Emissary);
        SpymasterTitle.SetText(ScriptLocalization.tio_Spymaster);

        MissionsHeader.SetText(ScriptLocalization.tio_Missions);
        RenownHeader.SetText(ScriptLocalization.tio_Renown);

        CompletedText.SetText(ScriptLocalization.tio_Completed);
        AttemptedText.SetText(ScriptLocalization.tio_Attempted);
        AbortedText.SetText(ScriptLocalization.tio_Aborted);
        FailedText.SetText(ScriptLocalization.tio_Failed);
        EarnedText.SetText(ScriptLocalization.tio_GuildPointsEarned);
        UnspentText.SetText(ScriptLocalization.tio_GuildPointsRemaining);

        if(GuildManager.Instance.GuildCouncil.Battlemaster == null)
        {
            BattlemasterPortait.enabled = false;
        }

        if (GuildManager.Instance.GuildCouncil.Emissary == null)
        {
            EmissaryPortait.enabled = false;
        }

        if (GuildManager.Instance.GuildCouncil.Spymaster == null)
        {
            SpymasterPortait.enabled = false;
        }

        // Filling the values at the end means the panel shows data as soon as it wakes, not only
        // after an explicit refresh.
        UpdateOverview(); 
    }

    public void UpdateOverview()
    {
        GuildMonthlyReportData data = GuildManager.Instance.GetLatestMonthlyReport();

        // When no report exists yet, every value and suggestion field keeps its previous text.
        if(data != null)
        {
            AdviserText.SetText(data.AdviserSuggestion);
            BattlemasterText.SetText(data.BattlemasterSuggestion);
            EmissaryText.SetText(data.EmissarySuggestion);
            SpymasterText.SetText(data.SpymasterSuggestion);
            CompletedValue.SetText(data.QuestsCompleted.ToString());
            AttemptedValue.SetText(data.TotalAttemptedQuests.ToString());
            AbortedValue.SetText(data.QuestsAborted.ToString());
            FailedValue.SetText(data.QuestsFailed.ToString());
            EarnedValue.SetText(data.GuildPointsEarned.ToString());
            // Unspent points and total renown are read from the live upgrade state rather than
            // from the report, so they reflect any spending since the report was built.
            UnspentValue.SetText(GuildManager.Instance.Upgrades.PerkPoints.ToString());
            TotalRenown.SetText(GuildManager.Instance.Upgrades.RenownPoints.ToString());
        }
    }
}
