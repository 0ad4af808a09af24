/*
 * Shows the three council seats on the guild management screen and turns a faction pick into a
 * council task. In two-pick mode the chosen pair of houses goes to the spymaster; otherwise the
 * chosen house or city goes to the emissary. Child faction and bounty screens are destroyed when
 * closed.
 */
using UnityEngine;

public class GuildManagementCouncil : BaseGuildManagementScreen
{
    [SerializeField] private GuildCouncilUiComponent BattlemasterUi;
    [SerializeField] private GuildCouncilUiComponent EmissaryUi;
    [SerializeField] private GuildCouncilUiComponent SpymasterUi;

    private FactionSelectorScreen FactionScreen;
    private GuildCouncilBountyScreen BountyScreen;

    public override void OnEnable()
    {
        base.OnEnable();
        RefreshPage();
    }

    public override void RefreshPage()
    {
        GuildCouncil council = GuildManager.Instance.GuildCouncil;
        // Each seat, null when empty, is passed to its panel.
        BattlemasterUi.UpdateInfo(council.Battlemaster);
        EmissaryUi.UpdateInfo(council.Emissary);
        SpymasterUi.UpdateInfo(council.Spymaster);
        base.RefreshPage();
    }

    public void FactionSelectedForTask(FactionRowItem current, FactionRowItem previous)
    {
        GuildCouncil council = GuildManager.Instance.GuildCouncil;
        if (FactionScreen != null && FactionScreen.Pick2)
        {
            // The earlier pick becomes the infiltrated house, and the current pick becomes the
            // house worked against.
            if (council.Spymaster != null && previous != null && previous.House != null && current.House != null)
            {
                council.Spymaster.SetHousesToDisrupt(previous.House, current.House);
            }
        }
        else if (council.Emissary != null)
        {
            // When a row has both a house and a city, the house is used.
            if (current.House != null)
                council.Emissary.AddHouseWorkWith(current.House);
            else if (current.City != null)
                council.Emissary.AddCityWorkWith(current.City);
        }
        ForceCloseFactionScreen();
        RefreshPage();
    }

    public void ForceCloseFactionScreen()
    {
        if (FactionScreen != null)
        {
            Destroy(FactionScreen.gameObject);
            // Nulling the field lets the checks here treat the screen as closed.
            FactionScreen = null;
        }
    }

    public void ForceCloseBountyScreen()
    {
        if (BountyScreen != null)
        {
            Destroy(BountyScreen.gameObject);
            BountyScreen = null;
        }
    }
}
