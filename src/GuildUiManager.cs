/*
 * Owns the four guild hall screens, found as named children and hidden in Awake, and tracks which
 * building screen is current. ShowUiScreen deactivates the previous screen and makes the market,
 * stables or infirmary screen current. ShowCivilianList swaps the current screen for the civilian
 * list and back. ShowCurrentScreen signals the current screen as visible again.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuildUiManager : MonoBehaviour
{
    HospitalScreen mHospitalScreen;
    MarketScreen mMarketScreen;
    CivilianScreen mCivilianScreen;
    StableScreen mStableScreen; 

    /// <summary>
    /// Stays null until ShowUiScreen handles a market, stables or infirmary type; the civilian
    /// screen is never stored here.
    /// </summary>
    BaseGuildHallUiScreen mCurrentScreen;

    public void Awake()
    {
        // Child names must match exactly; Transform.Find returns null for a missing child, and
        // calling GetComponent on that null throws.
        mHospitalScreen = transform.Find("HospitalScreen").GetComponent<HospitalScreen>();
        mHospitalScreen.gameObject.SetActive(false);
        mMarketScreen = transform.Find("MarketScreen").GetComponent<MarketScreen>();
        mMarketScreen.gameObject.SetActive(false);
        mStableScreen = transform.Find("StableScreen").GetComponent<StableScreen>();
        mStableScreen.gameObject.SetActive(false);
        mCivilianScreen = transform.Find("CiviliansScreen").GetComponent<CivilianScreen>();
        mCivilianScreen.gameObject.SetActive(false);
    }
    public void ShowCurrentScreen()
    {
        if (mCurrentScreen != null)
        {
            mCurrentScreen.OnChangeVisibility(true);
        }
    }

    public void ShowCivilianList(bool visible, JobEnum job, GuildBuildingsType building)
    {
        // Passes -1 as the hiring index.
        ShowCivilianList(visible, job, building, -1);
    }
    public void ShowCivilianList(bool visible, JobEnum job, GuildBuildingsType building, int index)
    {
        if (mCurrentScreen != null)
        {
            // The current screen's active state is always the opposite of the civilian list's.
            mCurrentScreen.gameObject.SetActive(!visible);
        }
        mCivilianScreen.gameObject.SetActive(visible);
        if (visible == true)
        {
            // The index is stored before the list is rebuilt.
            mCivilianScreen.HiringEmployeeIndex = index;
            mCivilianScreen.UpdateCivilianList(job, building);
        }
    }

    public void ShowUiScreen(GuildBuildingsType buildingType, bool visible)
    {
        if (mCurrentScreen != null)
        {
            // The previous screen is deactivated even when visible is false or the building type
            // is unhandled.
            mCurrentScreen.gameObject.SetActive(false);
        }
        switch (buildingType)
        {
            case GuildBuildingsType.GUILD_MARKET:
                mMarketScreen.OnChangeVisibility(visible);
                mCurrentScreen = mMarketScreen;
                break;
            case GuildBuildingsType.GUILD_STABLES:
                mStableScreen.OnChangeVisibility(visible);
                mCurrentScreen = mStableScreen;
                break;
            case GuildBuildingsType.GUILD_INFIRMARY:
                mHospitalScreen.OnChangeVisibility(visible);
                mCurrentScreen = mHospitalScreen;
                break;
            default:
                // The default case leaves mCurrentScreen pointing at the screen just deactivated.
                Debug.LogWarning("Tried to show a UI screen for a structure not set up in GuildUiManager | " + buildingType.ToString());
                break;
        }
    }

}
