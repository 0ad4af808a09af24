/*
 * Runs a contract negotiation with one character. SetCharacter decides whether the character is a
 * new recruit, and BuildLists fills the scroll list with offers. Picking an offer by click or by
 * the Option1–Option5 keys calls OnOptionsSelected. That method hires, renews, keeps the current
 * terms or lets the character leave, or it rebuilds the list with a fallback offer. CanCloseScreen
 * then clears the choices, shows a closing line and reveals the close button. The IsNewRecruit and
 * IsCannotAffordState flags must be set before the list is built, because they choose which offers
 * and closing lines are used.
 */
using System.Collections.Generic;
using TIO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One offer shown to the character. In OnOptionsSelected, ChanceToAcceptOffer decides the outcome:
/// 0 or less is a refusal, 1 or more is an acceptance, and anything between is a loyalty test.
/// Desire only chooses which closing line is shown.
/// </summary>
public class ContractNegotiationDialogue
{
    public float Desire = 1f;
    /// <summary>
    /// Setting ChanceToAcceptOffer also overwrites Desire. Any custom Desire must therefore be
    /// assigned after it, as BuildLists does with 0.1.
    /// </summary>
    public float ChanceToAcceptOffer { get => chanceAccept; set { chanceAccept = value; Desire = value; } }
    float chanceAccept = 1f;

    public string Dialogue;
    public CharacterContract Contract;
}

public class ContractNegotiationsScreen : InputHandlerBase
{
    [SerializeField]
    GameObject ListItemPrefab = null;
    [SerializeField]
    TextMeshProUGUI Header = null;
    [SerializeField]
    TextMeshProUGUI Dialogue = null;
    [SerializeField]
    TioScrollRect Tsr = null;
    [SerializeField]
    GuildMemberRosterCard RosterCard = null;
    [SerializeField]
    Button CloseButton = null;
    [SerializeField]
    GameObject RosterDetailsScreenPrefab = null;

    /// <summary>
    /// The offers behind the choices now on screen. Entry i matches mChoices[i] and the label
    /// numbered i + 1.
    /// </summary>
    List<ContractNegotiationDialogue> dialogueOptions = new List<ContractNegotiationDialogue>();
    List<ScriptedEventTextChoice> mChoices = new List<ScriptedEventTextChoice>();
    private BaseClass Character = null;
    /// <summary>
    /// Set by InitAsCantAfford. It must be set before SetCharacter, which builds the list right
    /// away.
    /// </summary>
    private bool IsCannotAffordState = false;
    /// <summary>
    /// True when the character is not yet in the guild roster. This check takes precedence over
    /// IsCannotAffordState in both BuildLists and OnOptionsSelected.
    /// </summary>
    private bool IsNewRecruit = false;

    public void Awake()
    {
        Header.SetText("Contract Negotiation");
        RosterCard.SetEditButtonVisibility(false);
        Hints = new List<HintObject>();

        // The close button stays hidden until CanCloseScreen runs after an option has been chosen.
        CloseButton.gameObject.SetActive(false);
    }

    public override void OnEnable()
    {
        base.OnEnable();
        AddCloseOnCancel();
		// All five option bindings share HandleInput, which maps Option1 to Option5 onto
		// mChoices[0] to mChoices[4].
		Inputs.Add(TioInputManager.Instance.RegisterInput("Option1", HandleInput, this));
		Inputs.Add(TioInputManager.Instance.RegisterInput("Option2", HandleInput, this));
		Inputs.Add(TioInputManager.Instance.RegisterInput("Option3", HandleInput, this));
		Inputs.Add(TioInputManager.Instance.RegisterInput("Option4", HandleInput, this));
		Inputs.Add(TioInputManager.Instance.RegisterInput("Option5", HandleInput, this));
        HasSoloFocus = true;
        TioInputManager.Instance.SetReticleVisible(true);
    }

    public void OnClickCard()
    {
        SystemsManager.Instance.ShowGuildManagement("recruit", RosterCard.Character);
    }

    /// <summary>
    /// Returns true on a press of any option key, even when no choice exists at that index.
    /// Releases and other actions return false. For example, with two choices, Option3 selects
    /// nothing but still returns true.
    /// </summary>
    bool HandleInput(string action, HandledInputObject inputValue)
    {
        switch (action)
        {
            case "Option1":
            {
                if (inputValue.AsBool == true)
                {
                    if (mChoices.Count > 0)
                    {
                        mChoices[0].SelectOption();
                    }
                    return true;
                }
            }
            break;

            case "Option2":
            {
                if (inputValue.AsBool == true)
                {
                    if (mChoices.Count > 1)
                    {
                        mChoices[1].SelectOption();
                    }
                    return true;
                }
            }
            break;

            case "Option3":
            {
                if (inputValue.AsBool == true)
                {
                    if (mChoices.Count > 2)
                    {
                        mChoices[2].SelectOption();
                    }
                    return true;
                }
            }
            break;

            case "Option4":
            {
                if (inputValue.AsBool == true)
                {
                    if (mChoices.Count > 3)
                    {
                        mChoices[3].SelectOption();
                    }
                    return true;
                }
            }
            break;

            case "Option5":
            {
                if (inputValue.AsBool == true)
                {
                    if (mChoices.Count > 4)
                    {
                        mChoices[4].SelectOption();
                    }
                    return true;
                }
            }
            break;
        }
        return false;
    }

    /// <summary>
    /// Call this before SetCharacter, or the unpaid-wages dialogue is not built.
    /// </summary>
    public void InitAsCantAfford()
    {
        IsCannotAffordState = true;
    }

    public void SetCharacter(BaseClass bc)
    {
        Character = bc;
        // Membership in GetRoster() is what separates hiring from renewal.
        IsNewRecruit = !GuildManager.Instance.GetRoster().Contains(Character);
        RosterCard.SetCharacter(bc, this);

        // true gives the first round of offers. OnOptionsSelected rebuilds with false after a
        // failed loyalty test.
        BuildLists(true);
    }

    private void DestroyLists()
    {
        // Unity's Destroy takes effect at the end of the frame, so the old items linger until
        // then. mChoices is replaced at once, so the option keys stop reaching them.
        foreach (Transform child in Tsr.content)
        {
            Destroy(child.gameObject);
        }
        mChoices = new List<ScriptedEventTextChoice>();
    }

    /// <summary>
    /// Finds textObject by reference and highlights it. Nothing changes if it is not in the current
    /// list.
    /// </summary>
    public void SetHighlightedObject(ScriptedEventTextChoice textObject)
    {
        for (int i = 0; i < mChoices.Count; ++i)
        {
            if (mChoices[i] == textObject)
            {
                SetObjectIndex(i);
                return;
            }
        }
    }

    /// <summary>
    /// Clamps the index, then highlights exactly that choice and clears the rest. With three
    /// choices, 7 becomes 2 and -1 becomes 0. With no choices the index becomes -1 and the loop
    /// does not run.
    /// </summary>
    private void SetObjectIndex(int index)
    {
        if (index < 0)
        {
            index = 0;
        }
        else if (index >= mChoices.Count)
        {
            index = mChoices.Count - 1;
        }

        for (int i = 0; i < mChoices.Count; ++i)
        {
            if (i == index)
            {
                mChoices[i].SetHighlighted(true);
            }
            else
            {
                mChoices[i].SetHighlighted(false);
            }
        }
    }

    void BuildLists(bool isInitialNegotiation)
    {
        DestroyLists();
        // c is the character's current contract; only the fallback offer reads it.
        var c = Character.Contract;

        dialogueOptions = new List<ContractNegotiationDialogue>();
        // The branches are checked in this priority: new recruit, then unpaid wages, then the
        // first renewal round, then the fallback after a failed loyalty test.
        if (IsNewRecruit == true)
        {
            Dialogue.SetText("You're looking for new recruits? I'm looking for some work. What do you think about these terms?");
            var baseSalary = CharacterContract.CalculateBaseSalary(Character);
            var signingBonus = Utility.RoundToInt(baseSalary * 0.4f);
            // The signing bonus is 40% of base salary, rounded to the nearest 10. For example, a
            // base of 1,215 gives 486; 48.6 rounds to 49, so the bonus is 490.
            signingBonus = (int)(Mathf.Round((float)signingBonus / 10f) * 10f);
            var curDaySinceStartOfTime = WorldInfo.Instance.CurrentDaySinceStartOfTime;

            // Option 1
            var d = new ContractNegotiationDialogue();
            // Base salary with no bonus; the dialogue presents this term as one year.
            d.Contract = new CharacterContract(4, baseSalary, curDaySinceStartOfTime, 0);
            d.Dialogue = d.Contract.YearlySalaryDisplay + " for 1 year.";
            d.ChanceToAcceptOffer = 1;
            dialogueOptions.Add(d);

            // The multi-year offer with a signing bonus appears only if the guild's gold covers
            // the bonus.
            if (GuildManager.Instance.Gold >= signingBonus)
            {
                int months = 12;
                float salaryMod = 0.75f;
                // DayBorn % 3 picks the term and salary factor, so the same character always gets
                // the same pair. DayBorn 7 gives 1, which means 16 and 77% of base salary.
                switch (Character.CharacterInfo.DayBorn % 3)
                {
                    case 0: { months = 12; salaryMod = 0.75f; } break;
                    case 1: { months = 16; salaryMod = 0.77f; } break;
                    case 2: { months = 20; salaryMod = 0.80f; } break;
                }
                // Option 2
                d = new ContractNegotiationDialogue();
                d.Contract = new CharacterContract(months, Utility.RoundToInt(baseSalary * salaryMod), curDaySinceStartOfTime, signingBonus);
                // The years shown are RemainingContractTime divided by 4.
                d.Dialogue = d.Contract.YearlySalaryDisplay + " per year for " + Utility.RoundToInt(d.Contract.RemainingContractTime / 4) + " years with a " + signingBonus + Utility.CoinAbbrev + " signing bonus.";
                d.ChanceToAcceptOffer = 1;
                dialogueOptions.Add(d);
            }

            // Option 3
            d = new ContractNegotiationDialogue();
            d.Contract = new CharacterContract();
            d.Dialogue = "I'll have to think it over.";
            // Chance 0 also sets Desire to 0, so choosing this shows the "few more days" line and
            // hires nobody.
            d.ChanceToAcceptOffer = 0;
            dialogueOptions.Add(d);
        }
        else if (IsCannotAffordState == true)
        {
            // AdjustLoyalty is given -40 on each build in this state, before the check below. If
            // that lowers loyalty by 40, then 60 becomes 20 and shows the angrier text. Any
            // loyalty of 40 or less ends at 0 or below, and only leaving is offered.
            Character.AdjustLoyalty(LoyaltyEvents.NotPayingEmployees, -40);
            if (Character.Loyalty <= 0)
            {
                Dialogue.SetText("What's going on with my money? You can't afford to even pay my wages anymore? If this is how you are going to treat me then I'm leaving.");

                // Option 3
                var d3 = new ContractNegotiationDialogue();
                // The only choice here; chance 0 makes the character leave the guild on bad terms.
                d3.Contract = new CharacterContract();
                d3.Dialogue = "I'm sorry to see you go";
                d3.ChanceToAcceptOffer = 0;
                dialogueOptions.Add(d3);
            }
            else
            {
                if (Character.Loyalty > 50)
                {
                    Dialogue.SetText("Look, we've been on good terms but I cannot go without being paid. I trust you to pay me next time otherwise I might have to go elsewhere for work.");
                }
                else
                {
                    Dialogue.SetText("Where's my money? I'm getting pretty sick of these working conditions. I might need to look for work elsewhere pretty soon. I'll stick around a little longer.");
                }
                // Option 3
                var d3 = new ContractNegotiationDialogue();
                d3.Contract = new CharacterContract();
                d3.Dialogue = "I'll do my best to pay you in a timely manner in the future.";
                d3.ChanceToAcceptOffer = 1;
                // Desire is assigned after ChanceToAcceptOffer because the setter would overwrite
                // it. Since 0.1 is above 0, the "make this a habit" line is shown.
                d3.Desire = 0.1f;
                dialogueOptions.Add(d3);

                // Option 4
                d3 = new ContractNegotiationDialogue();
                d3.Contract = new CharacterContract();
                d3.Dialogue = "Maybe it's best if we part ways here actually.";
                d3.ChanceToAcceptOffer = 0;
                dialogueOptions.Add(d3);
            }
        }
        else if (isInitialNegotiation == true)
        {
            Dialogue.SetText("Here are my new contract terms I'd like you to look over.");
            // When the character is in GetRoster(false), both offers are scaled by the
            // regional-event recruit cost modifier; otherwise the factor is 1.
            var isRunningAdventure = GuildManager.Instance.GetRoster(false).Contains(Character);
            var upcoming = isRunningAdventure == false ? 1f : GuildManager.Instance.GetValueMultipliedTogetherModifierFromRegionalEventEffect(WorldEventEffectsEnum.RecruitCostChange);

            // Option 1
            var d = new ContractNegotiationDialogue();
            // With a base salary of 1,000 and a factor of 1.1, this offer is 1,000 × 1.05 × 1.1 =
            // 1,155 and the next is 1,320. The hire date is kept from the current contract.
            d.Contract = new CharacterContract(12, Mathf.RoundToInt(CharacterContract.CalculateBaseSalary(Character) * 1.05f * upcoming), Character.Contract.HireDate, 0);
            d.Dialogue = "Yearly rate at " + d.Contract.YearlySalaryDisplay + " for " + d.Contract.ContractMonthsRemainingDisplay + ".";
            d.ChanceToAcceptOffer = 1;
            dialogueOptions.Add(d);

            // Option 2
            int cost = d.Contract.YearlySalaryBase;
            d = new ContractNegotiationDialogue();
            d.Contract = new CharacterContract(4, Mathf.RoundToInt(CharacterContract.CalculateBaseSalary(Character) * 1.2f * upcoming), Character.Contract.HireDate, 0);
            // If option 2 comes out no higher than option 1, it is raised to 115% of its own
            // salary.
            if (d.Contract.YearlySalaryBase <= cost) { d.Contract.SetSalary(Utility.RoundToInt(d.Contract.YearlySalaryBase * 1.15f)); } // always more expensive than option 1 at least
            d.Dialogue = d.Contract.YearlySalaryDisplay + " for 1 year.";
            d.ChanceToAcceptOffer = 1;
            dialogueOptions.Add(d);

            // Option 3
            d = new ContractNegotiationDialogue();
            d.Contract = new CharacterContract();
            d.Dialogue = "Sorry but I think we won't be renewing your contract at this time.";
            d.ChanceToAcceptOffer = 0;
            dialogueOptions.Add(d);
        }
        else
        {
            Dialogue.SetText("Hmmm. I don't think I can agree to those terms. If you're short on funds how about we do a shorter term contract and we can discuss this again when you can compensate me a little closer to what I feel I'm worth. However, I won't stick around waiting for a better deal for too long.");
            // Option 1
            var d = new ContractNegotiationDialogue();
            // Keeps the current salary and shortens the term by 12; for example, 36 becomes 24. It
            // always accepts, and Desire 0.1 gives the "be more generous" closing line.
            d.Contract = new CharacterContract(c.ContractLength - 12, Utility.RoundToInt(c.YearlySalaryBase * 1), Character.Contract.HireDate, 0);
            d.Dialogue = "Same monthly salary at " + d.Contract.YearlySalaryDisplay + " for " + d.Contract.RemainingContractTime + " months. +20% Loyalty";
            d.ChanceToAcceptOffer = 1;
            d.Desire = 0.1f;
            dialogueOptions.Add(d);

            // Option 2
            d = new ContractNegotiationDialogue();
            d.Contract = new CharacterContract();
            d.Dialogue = "Maybe it's time we part ways.";
            d.ChanceToAcceptOffer = 0;
            dialogueOptions.Add(d);
        }


        // Each choice is labelled with its 1-based number, and selecting it calls
        // OnOptionsSelected, which subtracts 1 to find the offer.
        mChoices = new List<ScriptedEventTextChoice>();
        for (int i = 0; i < dialogueOptions.Count; ++i)
        {
            var choice = Instantiate(ListItemPrefab, Tsr.content).GetComponent<ScriptedEventTextChoice>();
            choice.SetText(dialogueOptions[i].Dialogue, i + 1);
            choice.SelectOverideCallback = OnOptionsSelected;

            mChoices.Add(choice);
        }

        Hints = new List<HintObject>();

        // The first choice starts highlighted.
        SetObjectIndex(0);
    }

    public void OnCloseButtonPressed()
    {
        // Closing destroys the whole screen object.
        Destroy(this.gameObject);
    }

    /// <summary>
    /// First picks a closing line from Desire, then acts on ChanceToAcceptOffer. index is the
    /// 1-based label number set in BuildLists.
    /// </summary>
    public void OnOptionsSelected(int index)
    {
        var option = dialogueOptions[index - 1];
        string finalMessage = "";
        if (IsNewRecruit == true)
        {
            if (option.Desire <= 0f)
            {
                finalMessage = "I'll be around for a few more days. Let me know if you change your mind.";
            }
            else
            {
                finalMessage = "That's great to hear! I'm looking forward to working with you.";
            }
        }
        else if (IsCannotAffordState == true)
        {
            if (option.Desire <= 0f)
            {
                finalMessage = "See you around.";
            }
            else
            {
                finalMessage = "I hope you don't make this a habit of not paying.";
            }
        }
        else
        {
            if (option.Desire <= 0f)
            {
                finalMessage = "I'm sorry we couldn't come to an agreement. Maybe we'll see each other around.";
            }
            else if (option.Desire < 0.5f)
            {
                finalMessage = "I can agree to those terms for now. I hope next time you can be a little more generous with your offer.";
            }
            else
            {
                finalMessage = "Excellent! I'm looking forward to continuing to work with you.";
            }
        }

        // On a refusal, an existing member triggers the bad-terms scene and leaves the guild; a
        // new recruit is simply not hired.
        if (option.ChanceToAcceptOffer <= 0)
        {
            if (IsNewRecruit == false)
            {
                ScriptedDialogueSceneManager.Instance.TriggerScriptedScene(ScriptedEventTriggers.ON_LEAVE_BAD_TERMS, false);
				Character.LeaveGuild(RetiredState.LEFT_GUILD_BAD_TERMS);
			}

			CanCloseScreen(finalMessage);
			return;
        }

        // Accepted offer
        if (option.ChanceToAcceptOffer >= 1)
        {
            // A new recruit is hired only while their RetiredState is NONE. They are then removed
            // from the current city's recruit pool, and any open TownInnScreen rebuilds its lists.
            if (IsNewRecruit == true && Character.RetiredState == RetiredState.NONE)
            {
                // Add
                GuildManager.Instance.AddNewRecruit(Character, option.Contract);

                // Remove them from potential recruit list
                GuildManager.Instance.GetCurrentCity()?.PotentialRecruits.Remove(Character as PlayerBaseClass);

                // re-populate available recruits here
                var townInn = FindObjectOfType<TownInnScreen>();
                if (townInn != null)
                {
                    townInn.BuildLists();
                }

                WorldInfo.Instance.RefreshUiInfo();
            }
            else
            {
                // In the unpaid-wages state, accepting leaves the current contract in place; the
                // offers built there carry only default contracts.
                if (IsCannotAffordState == false)
                {
                    // Accepted
                    Character.AcceptNewContract(option.Contract);
                }
            }
            CanCloseScreen(finalMessage);
            return;
        }

        // 50/50. if above zero then accept
        
        if (Character.Loyalty - option.ChanceToAcceptOffer * 100 >= 0)
        {
            Character.AcceptNewContract(option.Contract);
            CanCloseScreen(finalMessage);
        }
        else
        {
            BuildLists(false);
        }
    }

    public override void SelectItem(GridListItem item)
    {
        base.SelectItem(item);
    }

    /// <summary>
    /// Clearing mChoices makes the option keys do nothing further. The closing line replaces the
    /// dialogue, and the close button becomes the way out.
    /// </summary>
    private void CanCloseScreen(string finalMessage)
    {
        DestroyLists();
        Dialogue.SetText(finalMessage);
        CloseButton.gameObject.SetActive(true);
    }
}
