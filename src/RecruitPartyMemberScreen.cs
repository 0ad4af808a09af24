/*
 * Runs the recruitment screen, where the player picks a candidate, sets a contract with three
 * sliders, and signs them to the guild. Awake sizes the salary, duration and bonus sliders to the
 * RecruitmentLogic arrays so that each slider position is an array index. InitScreenForShow fills
 * the candidate list: a single recruitable NPC on the world map, otherwise the potential recruits
 * of the destination city. Moving a slider updates its label and calls DetermineOffer, which sets
 * the range and value of the loyalty slider and the candidate's reaction. RecruitToGuild reads the
 * current slider values, so the offer must be set before it is called.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using static UnityEngine.EventSystems.EventTrigger;
using TMPro;

public class RecruitPartyMemberScreen : MonoBehaviour
{
    public TextMeshProUGUI NumPartyMembers;
    public TextMeshProUGUI HeaderTxt;
    public TextMeshProUGUI AvailableCharsTxt;

    public TextMeshProUGUI BioText;
    public TextMeshProUGUI InfoLabelsText;
    public TextMeshProUGUI InfoDetailsText;

    public TextMeshProUGUI StatsLabelsText;
    public TextMeshProUGUI StatsValuesText;

    public TextMeshProUGUI TraitHeaderText;
    public TextMeshProUGUI TraitDetailsText;

    public TextMeshProUGUI ContractHeaderText;
    public TextMeshProUGUI OpinionOfGuildText;
    public TextMeshProUGUI ReactionText;

    public TextMeshProUGUI SalaryLabelText;
    public TextMeshProUGUI SalaryValueText;

    public TextMeshProUGUI DurationLabelText;
    public TextMeshProUGUI DurationValueText;

    public TextMeshProUGUI BonusLabelText;
    public TextMeshProUGUI BonusValueText;

    public TextMeshProUGUI LoyaltyLabelText;
    public TextMeshProUGUI LoyaltyValueText;

    public TextMeshProUGUI ExplanationText;

    public Slider SalarySlider;
    public Slider DurationSlider;
    public Slider BonusSlider;
    public Slider LoyaltySlider;

    public Button DoneButton;
    public Button RecruitButton;

    /// <summary>
    /// Candidate whose details and contract are on screen; null when no candidate is selected or
    /// the selection is not a PlayerBaseClass.
    /// </summary>
    PlayerBaseClass CurrentCharacter;

    public void Awake()
    {
        HeaderTxt.SetText("RECRUIT TO GUILD");
        AvailableCharsTxt.SetText("AVAILABLE CHARACTERS");

        DoneButton.GetComponentInChildren<TextMeshProUGUI>().SetText("EXIT");
        RecruitButton.GetComponentInChildren<TextMeshProUGUI>().SetText("OFFER CONTRACT");

        ContractHeaderText.SetText("CONTRACT DETAILS");

        SalaryLabelText.SetText("Yearly Salary");
        DurationLabelText.SetText("Contract Duration");
        BonusLabelText.SetText("Signing Bonus");
        LoyaltyLabelText.SetText("Starting Loyalty");

        // The maximum is the last valid index, so a whole-number slider can never step past the
        // end of the Salary array when its value is used as an index.
        SalarySlider.maxValue = DynamicDataManager.Instance.RecruitmentLogic.Salary.Length - 1;
        DurationSlider.maxValue = DynamicDataManager.Instance.RecruitmentLogic.Duration.Length - 1;
        BonusSlider.maxValue = DynamicDataManager.Instance.RecruitmentLogic.Bonus.Length - 1;

        // Starts with blank panels and all sliders at zero until a candidate is selected.
        ClearTexts();
    }

    private void ClearTexts()
    {
        TraitHeaderText.SetText("");

        InfoLabelsText.SetText("");
        StatsLabelsText.SetText("");
        BioText.SetText("");

        InfoDetailsText.SetText("");
        StatsValuesText.SetText("");
        TraitDetailsText.SetText("");

        OpinionOfGuildText.SetText("");
        ReactionText.SetText("");

        SalaryValueText.SetText("");
        DurationValueText.SetText("");
        BonusValueText.SetText("");
        ExplanationText.SetText("");

        LoyaltyValueText.SetText("");

        SalarySlider.value = 0;
        DurationSlider.value = 0;
        BonusSlider.value = 0;
        LoyaltySlider.value = 0;
    }

    /// <summary>
    /// With the bypass flag and a non-null character, no list is built and the character is signed
    /// at once as a temporary recruit, which skips the bonus charge in RecruitToGuild.
    /// </summary>
    public void InitScreenForShow(BaseClass character, bool bypassScreenAndTempRecruit)
    {
        if (bypassScreenAndTempRecruit == true && character != null)
        {
            CurrentCharacter = character as PlayerBaseClass;
            RecruitToGuild(true);
            return;
        }

        var content = transform.Find("PlayerList/Viewport/Content").GetComponent<RectTransform>();
        // On the world map the list holds only the guild's current recruitable NPC. That entry is
        // not auto-selected, so CurrentCharacter is left as it was.
        if (GameSceneManager.Instance.CurrentWorldState == WorldState.WORLD_MAP)
        {
            BaseClass characterCls = GuildManager.Instance.RecruitableNpc;

            GameObject info = Instantiate(Loader.Instance.LoadAsset("Prefabs/UI/WorldMap/GuildMemberInfo.prefab"), Vector3.zero, Quaternion.identity);
            info.GetComponent<GuildMemberInfoTxt>().SetCharacter(characterCls, false);
            info.transform.SetParent(content, false);
            info.transform.localPosition = new Vector3(0, 0, 0);
        }
        else
        {
            // Outside the world map, the guild's destination is cast to a city and its potential
            // recruits are listed.
            CityDetails cityDetails = (GuildManager.Instance.DestinationNode as CityStageObject).Data;
            for(int i = 0; i < cityDetails.PotentialRecruits.Count; i++)
            {
                // Images are set up before the entry is built, so its info panel can show them.
                cityDetails.PotentialRecruits[i].InitImages();
                GameObject info = Instantiate(Loader.Instance.LoadAsset("Prefabs/UI/WorldMap/GuildMemberInfo.prefab"), Vector3.zero, Quaternion.identity);
                info.GetComponent<GuildMemberInfoTxt>().SetCharacter(cityDetails.PotentialRecruits[i], false);
                info.transform.SetParent(content, false);
                // Entries are stacked 58 units apart going down: index 0 at y=0, index 2 at
                // y=-116.
                info.transform.localPosition = new Vector3(0, -(58 * i), 0);
            }

            if(cityDetails.PotentialRecruits.Count > 0)
            {
                // Selects the first recruit so the detail and contract panels are filled straight
                // away.
                ShowRecruitDetails(cityDetails.PotentialRecruits[0]);
            }
            else
            {
                // Offering a contract is blocked when the city has nobody to recruit.
                RecruitButton.interactable = false;
            }
        }

        NumPartyMembers.SetText("");
    }

    /// <summary>
    /// Reads the slider position as an index into the Salary table, shows that amount with the coin
    /// abbreviation, and re-evaluates the offer.
    /// </summary>
    public void SalarySliderChanged()
    {
        int value = (int)SalarySlider.value;
        string cloinAbbrev = DynamicDataManager.Instance.RecruitmentLogic.Salary[value] + Utility.CoinAbbrev;
        SalaryValueText.SetText(cloinAbbrev);
        DetermineOffer();
    }

    /// <summary>
    /// Uses the singular form for a one-year contract and the plural form for every other length.
    /// </summary>
    public void DurationSliderChanged()
    {
        int value = (int)DurationSlider.value;
        int DurationValue = DynamicDataManager.Instance.RecruitmentLogic.Duration[value];

        if (DurationValue == 1)
            DurationValueText.SetText("1 year");
        else
            DurationValueText.SetText(DurationValue + " years");

        DetermineOffer();
    }

    public void BonusSliderChanged()
    {
        int value = (int)BonusSlider.value;
        string cloinAbbrev = DynamicDataManager.Instance.RecruitmentLogic.Bonus[value] + Utility.CoinAbbrev;
        BonusValueText.SetText(cloinAbbrev);
        DetermineOffer();
    }

    /// <summary>
    /// This handler and the ones below only change the explanation line for the control in focus
    /// and leave the offer untouched.
    /// </summary>
    public void OnSalarySliderSelected()
    {
        ExplanationText.SetText("Annual salary. Payments made monthly. First month is is prorated.");
    }

    public void OnDurationSliderSelected()
    {
        ExplanationText.SetText("Length of contract. Renegotiate at the end.");
    }

    public void OnBonusSliderSelected()
    {
        ExplanationText.SetText("A way to sweeten the deal for prospective hires.");
    }

    public void OnLoyaltySliderSelected()
    {
        ExplanationText.SetText("How happy they are with the contract.");
    }

    private void DetermineOffer()
    {
        if (CurrentCharacter != null)
        {
            float BaseSalary = CurrentCharacter.CurrentCharacterLevel * CurrentCharacter.CurrentCharacterLevel * 10;

            float salary = DynamicDataManager.Instance.RecruitmentLogic.Salary[(int)SalarySlider.value];
            float bonus = DynamicDataManager.Instance.RecruitmentLogic.Bonus[(int)BonusSlider.value];
            float duration = DynamicDataManager.Instance.RecruitmentLogic.Duration[(int)DurationSlider.value];

            float totalCost = BaseSalary * duration * duration * 0.90f - bonus;
            float highLimit = totalCost * 0.75f;
            float lowLimit = totalCost * 1.25f;

            // The lower bound is clamped at zero so that a large bonus cannot push it negative.
            LoyaltySlider.minValue = Mathf.Round(Mathf.Max(0.0f, highLimit));
            LoyaltySlider.maxValue = lowLimit;

            // Unity's Slider clamps this value into the min and max set above, so an offer below
            // the range sits at the minimum.
            LoyaltySlider.value = Mathf.Round(salary * duration + bonus);

            // The contract can only be offered when the clamped value is above the minimum, so an
            // offer that lands on the minimum disables the button.
            RecruitButton.interactable = LoyaltySlider.value > (float)LoyaltySlider.minValue;

            // Position of the offer within the loyalty range, from 0 at the minimum to 1 at the
            // maximum, which picks the reaction below.
            float percent = ((float)LoyaltySlider.value - (float)LoyaltySlider.minValue) / ((float)LoyaltySlider.maxValue - (float)LoyaltySlider.minValue);
   
            if (percent <= 0.01f)
            {
                ReactionText.SetText("Hmmm. I think I'm worth more than that.");
            }
            else if (percent <= 0.2f)
            {
                ReactionText.SetText("I'd prefer more but we can make it work.");
            }
            else if (percent <= 0.45f)
            {
                ReactionText.SetText("I'll accept that offer gladly.");
            }
            else if (percent <= 0.725f)
            {
                ReactionText.SetText("Looks good. Can't wait to join the team.");
            }
            else
            {
                ReactionText.SetText("Wow, that's a generous offer. I'll take it!");
            }
        }
        else
        {
            RecruitButton.interactable = false;
        }
    }

    /// <summary>
    /// The section labels are set even when the character is not a PlayerBaseClass. In that case
    /// only the contract texts are cleared.
    /// </summary>
    public void ShowRecruitDetails(BaseClass character)
    {
        TraitHeaderText.SetText("TRAITS");

        InfoLabelsText.SetText("Name:\nAge:\nClass:\nLevel:\nCulture:\nReligion:");
        StatsLabelsText.SetText("STR\nDEX\nCON\nCHA\nWIS\nINT");

        CurrentCharacter = character as PlayerBaseClass;
        if (CurrentCharacter != null)
        {
            BioText.SetText(CurrentCharacter.CharacterInfo.PlainTextOriginDescription);
            InfoDetailsText.SetText(CurrentCharacter.CharacterInfo.FirstLastName + "\n" +
                CurrentCharacter.CharacterInfo.GetAge() + "\n" +
                CurrentCharacter.ClassName + "\n" +
                CurrentCharacter.CurrentCharacterLevel + "\n" +

                "TODO" + "\n" +
                "TODO"
                
                );
            TraitDetailsText.SetText("");

            OpinionOfGuildText.SetText("Opinion of guild : " + "Neutral");

            // Calling all three slider handlers refreshes their value labels for the kept slider
            // positions and runs DetermineOffer against the new candidate.
            SalarySliderChanged();
            DurationSliderChanged();
            BonusSliderChanged();
        }
        else
        {
            ExplanationText.SetText("");
            OpinionOfGuildText.SetText("");
            ReactionText.SetText("");
        }
    }

    /// <summary>
    /// isTemp skips charging the signing bonus; all other steps are the same for both kinds of
    /// recruit. The bonus is read from the current slider position and deducted as a negative gold
    /// change.
    /// </summary>
    public void RecruitToGuild(bool isTemp)
    {
        if (!isTemp)
        {
            GuildManager.Instance.ModifyGold(-DynamicDataManager.Instance.RecruitmentLogic.Bonus[(int)BonusSlider.value], GuildManager.GoldOriginType.SalaryBonusCosts);
        }

        CurrentCharacter.Init();
        GuildManager.Instance.AddNewRecruit(CurrentCharacter);
        // Starting loyalty is the loyalty slider value scaled by 50, so a value of 300 gives
        // 15000.
        CurrentCharacter.SetLoyalty(LoyaltyEvents.Recruited, LoyaltySlider.value * 50.0f);

        if (GameSceneManager.Instance.CurrentWorldState == WorldState.WORLD_MAP)
        {
            // The recruit joins the active party, is added to combat stats and is spawned only
            // while fewer than four party members are alive; otherwise they join only the guild.
            if (PartyManager.Instance.GetCurrentAliveParty().Count < 4)
            {
                PartyManager.Instance.AddPartyMember(CurrentCharacter);
                CombatEngineTIO.Instance.AddCharacterToTeamStats(CurrentCharacter);
                TioDungeons.Instance.SpawnPartyOnField(TioDungeons.Instance.CurrentCombatTile);
            }
            ExitButton();
        }
        else
        {
            // Clears the old list entries before the signed recruit is removed from the city and
            // the list is rebuilt.
            foreach (Transform child in transform.Find("PlayerList/Viewport/Content").GetComponent<RectTransform>().transform)
            {
                Destroy(child.gameObject);
            }

            TravelDestinationObj dest = GuildManager.Instance.DestinationNode;
            if(dest is CityStageObject)
            {
                (dest as CityStageObject).Data.PotentialRecruits.Remove(CurrentCharacter);
            }
            
            // Passing null with no bypass rebuilds the list from the city's remaining recruits and
            // selects the first one again.
            InitScreenForShow(null, false);
        }

        // Refreshes the world info UI after the guild and gold have changed.
        WorldInfo.Instance.RefreshUiInfo();
       
    }

    public void ExitButton()
    {
        Destroy(this.gameObject);
    }
}
