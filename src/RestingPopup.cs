/*
 * A rest popup that lets the player choose a number of days, and shows either an inn cost based on
 * fatigue or, in camp mode, a simple per-day cost. SetText picks the mode and the price per day,
 * then calls UpdateCost. UpdateCost reads the guild roster and inn upgrades, rebuilds the day
 * dropdown and writes the texts. The confirm callback can then read GetDaysToRest,
 * GetFatigueToRest and GetFinalCost.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class RestingPopup : GenPop
{
    public TMP_Dropdown DaysToWaitSelector;
    public TextMeshProUGUI mLowerText;
    public TextMeshProUGUI mExtraText;
    public TextMeshProUGUI mLeftText;
    public TextMeshProUGUI mRightText;

    public int CostPerDay; // not including extra fatigue costs -- this pertains to the setup in the done button

    private int FinalCost; // not including extra fatigue costs -- this pertains to the setup in the done button
    // don't use this value to set the cost, it's used for getting the cost value at the end

    //Overworld Mode estabilishes a different mode for the popup. When enabled, the popup is used during the travel state over the world, so some text is different, and cost is irrelevant.
    private bool OverworldMode = false;

    /// <summary>
    /// Dropdown indices are zero-based, so index 0 means 1 day.
    /// </summary>
    public int GetDaysToRest()
    {
        return DaysToWaitSelector.value + 1;
    }
    
    protected override void GenericShutdownCallback()
    {
        Shutdown();
    }

    /// <summary>
    /// Starts with ten day options; UpdateCost later narrows this list to the days actually useful
    /// for recovery.
    /// </summary>
    public override void OnEnable()
    {
        base.OnEnable();
        DaysToWaitSelector.ClearOptions();
        DaysToWaitSelector.AddOptions(
            new List<string>
            {
                "1 Day",
                "2 Days",
                "3 Days",
                "4 Days",
                "5 Days",
                "6 Days",
                "7 Days",
                "8 Days",
                "9 Days",
                "10 Days"
            });
    }

    public void UpdateCost()
    {
        if (!OverworldMode)
        {
            string calendarIcon = Utility.CalendarIcon;
            string lowerText = "\n\nCharacters With Fatigue";
            string leftText = "";
            string rightText = "";
            int totalFatigueRecovered = 0;
            int largestFatigueValue = 0;
            int DaysValue = DaysToWaitSelector.value + 1;
            int FatigueRecoveryPerDay = GuildManager.Instance.Upgrades.GetInnRestFatigueReuductionAmount();
            FinalCost = 0;
            int numCharactersWithFatigue = 0;
            IList<BaseClass> guildRoster = GuildManager.Instance.GetRoster(true);
            for (int i = 0; i < guildRoster.Count; i++)
            {
                BaseClass c = guildRoster[i];
                if (c.FatigueDays > 0)
                {
                    ++numCharactersWithFatigue;

                    if (c.FatigueDays > largestFatigueValue)
                    {
                        largestFatigueValue = c.FatigueDays;
                    }

                    leftText = leftText + c.CharacterInfo.FirstName + " : ";
                    rightText = $"{rightText}{calendarIcon}{c.FatigueDays}";

                    // A line break is added unless the character is the last entry in the roster.
                    if (i + 1 < guildRoster.Count)
                    {
                        leftText += "\n";
                        rightText += "\n";
                    }

                    // Each fatigued character adds the chosen day count when recovery is nonzero;
                    // a total of zero triggers the "no fatigue" popup below.
                    if (FatigueRecoveryPerDay != 0)
                    {
                        totalFatigueRecovered += DaysValue;
                    }

                }
            }

            // Billing units = days * 2 * fatigued characters / recovery per day, rounded; 3 days,
            // 2 characters and a recovery of 2 give 3 * 2 * 2 / 2 = 6, and the cost shown is
            // CostPerDay * 6.
            FinalCost = Utility.RoundToInt((DaysValue * 2f * numCharactersWithFatigue) / FatigueRecoveryPerDay);
            if (totalFatigueRecovered == 0)
            {
                lowerText = lowerText + "\nNone";
            }

            mText.SetText("Choose how many days to rest at the Inn.");
            mLeftText.SetText(leftText);
            mRightText.SetText(rightText);
            mExtraText.SetText("Fatigue Recovery: " + calendarIcon + " " + FatigueRecoveryPerDay * DaysValue);

            // With nobody to rest, a separate notice popup is shown and this popup closes itself.
            if (totalFatigueRecovered <= 0)
            {
                GenPop fatiguePopup = PopupManager.Instance.SpawnSimpleGenPop("Attention", "You have no characters with fatigue in need of rest.");
                fatiguePopup.AddOkButton();
                fatiguePopup.Show(true);
                OnCloseBtn();
            }
            
            var dictionary = new List<string>();
            // Offers days 1 to N, where N is the first count whose recovery covers the largest
            // fatigue, capped at 10; with a recovery of 2 and a largest fatigue of 5, N is 3 (2,
            // 4, then 6 is at least 5).
            for (int i = 1; i <= 10; i++)
            {
                dictionary.Add(LocalizationManager.GetTranslation("tio_DaysX", i.ToString(), true, 0, true, false, null, null));
                if (i * FatigueRecoveryPerDay >= largestFatigueValue)
                {
                    break;
                }
            }

            // The selected index is saved and restored across the rebuild so the player's choice
            // is kept.
            int toggleValue = DaysToWaitSelector.value;
            DaysToWaitSelector.ClearOptions();
            DaysToWaitSelector.AddOptions(dictionary);
            DaysToWaitSelector.value = toggleValue;

            
            
            mLowerText.SetText("Cost: " + CostPerDay * FinalCost + " " + Utility.CoinAbbrev);
        }
        else
        {
            mLowerText.SetText("Cost: " + CostPerDay * (DaysToWaitSelector.value + 1) + " " + Utility.CoinAbbrev);
        }
        // Forces the layout to rebuild now so the changed texts and dropdown are sized in this
        // frame.
        Canvas.ForceUpdateCanvases();
    }

    public int GetFatigueToRest()
    {
        return GuildManager.Instance.Upgrades.GetInnRestFatigueReuductionAmount() * (DaysToWaitSelector.value + 1);
    }

    /// <summary>
    /// Uses the billing units from the last inn-mode UpdateCost, multiplied by the price per day.
    /// </summary>
    public int GetFinalCost()
    {
        return FinalCost * CostPerDay;
    }

    public void SetText(bool overworldMode, PopupManager.PopupButtonCallback confirmCB, int costPerDay)
    {
        OverworldMode = overworldMode;

        if (overworldMode)
        {
            CostPerDay = 0;
            mHeader.SetText("Camp");
            mText.SetText("Choose how many days to make camp and rest.");
            mLeftText.SetText("");
            mRightText.SetText("");
            mExtraText.SetText("");

        }
        else
        {
            mHeader.SetText("Rest");
        }

        // UpdateCost reads CostPerDay, so the price must be stored before that call.
        CostPerDay = costPerDay;
        UpdateCost();
        AddCancelButton();
        AddButton(ScriptLocalization.tio_Confirm, confirmCB);
    }
    
    /// <summary>
    /// Moves the cancel button to the last sibling so it ends up after the other buttons. The close
    /// X is shown only when escape closes the popup or a cancel button exists.
    /// </summary>
    public override void Show(bool allowEscapeToExit)
    {
        AllowEscapeToCancel = allowEscapeToExit;
        mText.ForceMeshUpdate();

        if (CancelButton != null)
        {
            CancelButton.transform.SetSiblingIndex(CancelButton.transform.parent.childCount - 1);
        }

        if (CloseXButton != null)
        {
            CloseXButton.SetActive(AllowEscapeToCancel || CancelButton != null);
        }
    }
}
