/*
 * Drives a modal screen where a character spends upgrade points on one skill's grid of twelve
 * upgrade nodes in four tiers. SetAbility binds the screen to a character, a skill and the calling
 * screen, points each node back here, and refreshes the text, hints and revert button. Each
 * accepted unlock is written to the character at once and also recorded in JustUpgraded, which is
 * what undo, close and ability switching check. "Applying" only clears that pending list.
 * RevertAll refunds every unlocked node across all the character's skills for a gold fee.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using I2.Loc;

/// <summary>
/// AbilityIconHelper is the interface the calling screen also implements, so the icon and the nodes
/// can report to this screen the same way; most of its members are empty here.
/// </summary>
public class GuildCharacterAbilityUpgradesScreen : InputHandlerBase, AbilityIconHelper
{
    [SerializeField]
    private TextMeshProUGUI Header;
    [SerializeField]
    private TextMeshProUGUI PointsAvailableText;
    [SerializeField]
    private AbilityToolTipUi AbilityTooltip;
    [SerializeField]
    private AbilityIcon AbilityIcon;
    [SerializeField]
    private GameObject ApplyButton;
    [SerializeField]
    private GameObject UndoButton;
    [SerializeField]
    private GameObject RevertAllButton;
    /// <summary>
    /// Each TierT_I field is bound in SetAbility to UpgradeData.GetUpgrade(T, I), giving two nodes
    /// in tiers 0 and 3 and four in tiers 1 and 2.
    /// </summary>
    [SerializeField]
    private AbilityUpgradeScreenItem Tier0_0;
    [SerializeField]
    private AbilityUpgradeScreenItem Tier0_1;
    [SerializeField]
    private AbilityUpgradeScreenItem Tier1_0;
    [SerializeField]
    private AbilityUpgradeScreenItem Tier1_1;
    [SerializeField]
    private AbilityUpgradeScreenItem Tier1_2;
    [SerializeField]
    private AbilityUpgradeScreenItem Tier1_3;
    [SerializeField]
    private AbilityUpgradeScreenItem Tier2_0;
    [SerializeField]
    private AbilityUpgradeScreenItem Tier2_1;
    [SerializeField]
    private AbilityUpgradeScreenItem Tier2_2;
    [SerializeField]
    private AbilityUpgradeScreenItem Tier2_3;
    [SerializeField]
    private AbilityUpgradeScreenItem Tier3_0;
    [SerializeField]
    private AbilityUpgradeScreenItem Tier3_1;
    public PlayerSkill Ability;
    public BaseClass Character;
    /// <summary>
    /// The screen that opened this one; it is told of every unlock and revert and is asked to move
    /// to the next or previous ability.
    /// </summary>
    private AbilityIconHelper PrevScreen;
    /// <summary>
    /// Unlocks made since the screen was last bound or applied, in the order they were made; undo
    /// empties it, and close, next and previous prompt only while it is non-empty.
    /// </summary>
    public List<AbilityUpgradeTierObject> JustUpgraded = new List<AbilityUpgradeTierObject>();
    private bool usingController;

    /// <summary>
    /// Also the re-entry point after applying: OnApplyButton calls it again with the same arguments
    /// to rebuild every node from the character's current upgrade data.
    /// </summary>
    public void SetAbility(BaseClass character, PlayerSkill skill, AbilityIconHelper screen)
    {
        PrevScreen = screen;
        Character = character;
        Ability = skill;
        // The icon and every node receive this screen as their Screen before their upgrade data is
        // set.
        AbilityIcon.Screen = this;
        AbilityIcon.SetSkill(skill, false);
        Tier0_0.Screen = this;
        Tier0_1.Screen = this;
        Tier1_0.Screen = this;
        Tier1_1.Screen = this;
        Tier1_2.Screen = this;
        Tier1_3.Screen = this;
        Tier2_0.Screen = this;
        Tier2_1.Screen = this;
        Tier2_2.Screen = this;
        Tier2_3.Screen = this;
        Tier3_0.Screen = this;
        Tier3_1.Screen = this;
        Tier0_0.SetAbilityUpgrade(skill.UpgradeData.GetUpgrade(0, 0));
        Tier0_1.SetAbilityUpgrade(skill.UpgradeData.GetUpgrade(0, 1));
        Tier1_0.SetAbilityUpgrade(skill.UpgradeData.GetUpgrade(1, 0));
        Tier1_1.SetAbilityUpgrade(skill.UpgradeData.GetUpgrade(1, 1));
        Tier1_2.SetAbilityUpgrade(skill.UpgradeData.GetUpgrade(1, 2));
        Tier1_3.SetAbilityUpgrade(skill.UpgradeData.GetUpgrade(1, 3));
        Tier2_0.SetAbilityUpgrade(skill.UpgradeData.GetUpgrade(2, 0));
        Tier2_1.SetAbilityUpgrade(skill.UpgradeData.GetUpgrade(2, 1));
        Tier2_2.SetAbilityUpgrade(skill.UpgradeData.GetUpgrade(2, 2));
        Tier2_3.SetAbilityUpgrade(skill.UpgradeData.GetUpgrade(2, 3));
        Tier3_0.SetAbilityUpgrade(skill.UpgradeData.GetUpgrade(3, 0));
        Tier3_1.SetAbilityUpgrade(skill.UpgradeData.GetUpgrade(3, 1));
        Header.SetText(LocalizationManager.GetTranslation("tio_AbilityUpgradeHeader", skill.Name));
        AbilityTooltip.SetSkill(skill);
        // UpdateText and DoHints read Character and JustUpgraded, so they must run after the
        // fields above are assigned.
        UpdateText();
        DoHints();
        ShowOrHideRevertButton();
        // Forces the canvas layout to rebuild now, so the new texts are sized in this frame.
        Canvas.ForceUpdateCanvases();
    }

    /// <summary>
    /// The button shows only for a roster character outside the world map state who has at least
    /// one unlocked node on any skill. For example, a roster member with 3 unlocks sees it in town
    /// but not on the world map.
    /// </summary>
    private void ShowOrHideRevertButton()
    {
        if (GuildManager.Instance.GetRoster(false).Contains(Character))
        {

            int hasUpgradesCount = 0;
            // Counts across all of the character's skills, not just the one on screen; the cast
            // treats the character as a PlayerBaseClass.
            foreach (PlayerSkill skill in (Character as PlayerBaseClass).GetPlayerSkills())
            {
                foreach (AbilityUpgradeTierObject upgrade in skill.UpgradeData.AllUpgrades.Values)
                {
                    if (upgrade.IsUnlocked)
                    {
                        hasUpgradesCount++;
                    }
                }
            }
            if (GameSceneManager.Instance.CurrentWorldState == WorldState.WORLD_MAP || hasUpgradesCount == 0)
            {
                RevertAllButton.SetActive(false);
            }
            else
            {
                RevertAllButton.SetActive(true);
            }
        }
        else
        {
            RevertAllButton.SetActive(false);
        }
    }

    public void NextAbility(PlayerSkill skill)
    {
    }

    public void PrevAbility(PlayerSkill skill)
    {
    }

    /// <summary>
    /// The fee is 50 gold per unlocked node across all skills, times the guild's retraining
    /// multiplier, rounded; for example, 7 unlocks with a 0.8 multiplier cost 280. With no unlocks
    /// the fee is 0 and the confirmation still appears.
    /// </summary>
    public void RevertAll()
    {
        int revertedTotal = 0;
        foreach (PlayerSkill skill in (Character as PlayerBaseClass).GetPlayerSkills())
        {
            foreach (AbilityUpgradeTierObject upgrade in skill.UpgradeData.AllUpgrades.Values)
            {
                if (upgrade.IsUnlocked)
                {
                    revertedTotal++;
                }
            }
        }
        int refundCost = Mathf.RoundToInt((float)revertedTotal * 50 * GuildManager.Instance.Upgrades.GetRetrainingCostMultiplier());
        if (GuildManager.Instance.Gold < refundCost)
        {
            GenPop genPop01 = PopupManager.Instance.SpawnGenPop("Insufficient Funds", $"In order to refund all upgrade points you will need {refundCost}{Utility.CoinAbbrev}.");
            genPop01.AddOkButton();
            genPop01.Show();
            return;
        }
        GenPop genPop02 = PopupManager.Instance.SpawnGenPop("Revert All Upgrades?", $"This will revert all upgrades for ALL abilities. Are you sure you spend {refundCost}{Utility.CoinAbbrev} to refund all spent upgrade points?");
        genPop02.AddButton("Revert Upgrades", delegate
        {
            // On confirm, each unlocked node is relocked and refunds one point, each skill's data
            // is notified through StatusChanged, the fee is deducted and the screen is closed.
            foreach (PlayerSkill skill in (Character as PlayerBaseClass).GetPlayerSkills())
            {

                foreach (AbilityUpgradeTierObject upgrade in skill.UpgradeData.AllUpgrades.Values)
                {
                    if (upgrade.IsUnlocked)
                    {
                        upgrade.IsUnlocked = false;
                        Character.AbilityUpgradePoints++;
                    }
                }
                skill.UpgradeData.StatusChanged();
            }
            GuildManager.Instance.ModifyGold(-refundCost, GuildManager.GoldOriginType.GuildCouncil);
            OnClose();
            genPop02.Shutdown();
        });
        genPop02.AddCancelButton();
        genPop02.Show();
    }

    /// <summary>
    /// With nothing pending the screen destroys itself at once. Otherwise a prompt offers to apply;
    /// applying clears the pending list and rebuilds the screen, so a later close destroys it.
    /// </summary>
    public void OnClose()
    {
        if (JustUpgraded.Count == 0)
        {
            Destroy(base.gameObject);
            return;
        }
        GenPop genPop = PopupManager.Instance.SpawnSimpleGenPop("Confirm Upgrades", "Do you want to apply your upgrades and exit?");
        genPop.AddButton("Apply Upgrades", delegate
        {
            OnApplyButton();
            genPop.Shutdown();
        });
        genPop.AddCancelButton(delegate
        {
            genPop.Shutdown();
        });
        genPop.Show();
    }

    public void Awake()
    {
        usingController = TioInputManager.UsingController;
    }

    /// <summary>
    /// The unlocks are already on the character, so this only forgets the pending list; after it
    /// they can no longer be undone here. SetAbility then refreshes everything.
    /// </summary>
    public void OnApplyButton()
    {
        JustUpgraded = new List<AbilityUpgradeTierObject>();
        SetAbility(Character, Ability, PrevScreen);
    }

    /// <summary>
    /// Always reverts the first pending unlock. Each RevertUnlockAbility removes that node and any
    /// pending children from the list, so the loop ends once the list is empty.
    /// </summary>
    public void OnUndoButton()
    {
        while (JustUpgraded.Count > 0)
        {
            RevertUnlockAbility(JustUpgraded[0]);
        }
        // Re-evaluated here because UnlockedAbility hides the revert-all button while unlocks are
        // pending.
        ShowOrHideRevertButton();
    }

    /// <summary>
    /// Rebuilds the hint list from current state. Unlock is shown only while points remain; the
    /// Undo hint and the Undo and Apply buttons appear only while unlocks are pending.
    /// </summary>
    private void DoHints()
    {
        Hints = new List<HintObject>();
        Hints.Add(new HintObject("Move", "Navigate"));
        Hints.Add(new HintObject("PrevCharacter", "Previous Ability"));
        Hints.Add(new HintObject("NextCharacter", "Next Ability"));
        if (Character.AbilityUpgradePoints > 0)
        {
            Hints.Add(new HintObject("Confirm", "Unlock"));
        }
        if (JustUpgraded.Count > 0)
        {
            Hints.Add(new HintObject("ScoutDungeon", "Undo Upgrades"));
            UndoButton.gameObject.SetActive(true);
            ApplyButton.gameObject.SetActive(true);
        }
        else
        {
            UndoButton.gameObject.SetActive(false);
            ApplyButton.gameObject.SetActive(false);
        }
        Hints.Add(new HintObject("Cancel", "Close"));
        UpdateHints();
    }

    /// <summary>
    /// Tier 2 needs character level 5 and tier 3 needs level 10. Otherwise an unlock goes through
    /// only while fewer than six nodes of this skill are unlocked. With 6 already unlocked, 6 &lt;
    /// 6 fails and only the hints are refreshed.
    /// </summary>
    public void UnlockedAbility(AbilityUpgradeTierObject upgrade)
    {
        if (upgrade.Tier == 2 && Character.CurrentCharacterLevel < 5)
        {
            GenPop genPop = PopupManager.Instance.SpawnSimpleGenPop("Locked", "Unlocks at level 5.");
            genPop.AddOkButton();
            genPop.Show();
        }
        else if (upgrade.Tier == 3 && Character.CurrentCharacterLevel < 10)
        {
            GenPop genPop2 = PopupManager.Instance.SpawnSimpleGenPop("Locked", "Unlocks at level 10.");
            genPop2.AddOkButton();
            genPop2.Show();
        }
        else if (NumUnlocked() < 6f)
        {
            // Written to the character immediately; JustUpgraded only tracks it so it can be
            // undone.
            Character.UpgradeAbility(Ability, upgrade.Tier, upgrade.Index);
            UpdateText();
            PrevScreen.AbilityUpgraded(Ability);
            JustUpgraded.Add(upgrade);
            // Revert-all stays hidden while this session has unlocks; undo re-evaluates it.
            RevertAllButton.SetActive(false);
        }
        DoHints();
    }

    /// <summary>
    /// Asks every node to recompute its locked state after a revert changes which nodes are
    /// unlocked.
    /// </summary>
    private void ValidateScreen()
    {
        Tier0_0.UpdateLockedStatus();
        Tier0_1.UpdateLockedStatus();
        Tier1_0.UpdateLockedStatus();
        Tier1_1.UpdateLockedStatus();
        Tier1_2.UpdateLockedStatus();
        Tier1_3.UpdateLockedStatus();
        Tier2_0.UpdateLockedStatus();
        Tier2_1.UpdateLockedStatus();
        Tier2_2.UpdateLockedStatus();
        Tier2_3.UpdateLockedStatus();
        Tier3_0.UpdateLockedStatus();
        Tier3_1.UpdateLockedStatus();
    }

    /// <summary>
    /// Reverts one node, then recurses into each of its NextNodes that is still pending, so later
    /// nodes unlocked this session go with their parent. Unlocks made before this session are left
    /// alone. The parent leaves the list only after its children.
    /// </summary>
    public void RevertUnlockAbility(AbilityUpgradeTierObject upgrade)
    {
        Character.RevertUpgradeAbility(Ability, upgrade.Tier, upgrade.Index);
        UpdateText();
        PrevScreen.AbilityUpgraded(Ability);
        for (int i = 0; i < upgrade.NextNodes.Count; i++)
        {
            if (JustUpgraded.Contains(upgrade.NextNodes[i]))
            {
                RevertUnlockAbility(upgrade.NextNodes[i]);
            }
        }
        JustUpgraded.Remove(upgrade);
        ValidateScreen();
        DoHints();
    }

    /// <summary>
    /// Counts unlocked nodes of the displayed skill only; the result is compared against the limit
    /// of 6.
    /// </summary>
    private float NumUnlocked()
    {
        int ret = 0;
        foreach (AbilityUpgradeTierObject upgrade in Ability.UpgradeData.AllUpgrades.Values)
        {
            if (upgrade.IsUnlocked)
            {
                ret++;
            }
        }
        return ret;
    }

    /// <summary>
    /// Shows the localized points line followed by the limit, for example "… | Ability Limit: 4/6".
    /// </summary>
    private void UpdateText()
    {
        string limit = "Ability Limit: " + NumUnlocked() + "/6";
        PointsAvailableText.SetText(LocalizationManager.GetTranslation("tio_CharacterUpgradePointsAvailable_X", Character.AbilityUpgradePoints.ToString()) + " | " + limit);
    }

    public void Update()
    {
        usingController = TioInputManager.UsingController;
    }

    /// <summary>
    /// Registers six actions to HandleInput and takes exclusive input focus while the screen is
    /// enabled.
    /// </summary>
    public override void OnEnable()
    {
        base.OnEnable();
        Inputs.Add(TioInputManager.Instance.RegisterInput("Confirm", HandleInput, this));
        Inputs.Add(TioInputManager.Instance.RegisterInput("Confirm Action", HandleInput, this));
        Inputs.Add(TioInputManager.Instance.RegisterInput("Cancel", HandleInput, this));
        Inputs.Add(TioInputManager.Instance.RegisterInput("ScoutDungeon", HandleInput, this));
        Inputs.Add(TioInputManager.Instance.RegisterInput("PrevCharacter", HandleInput, this));
        Inputs.Add(TioInputManager.Instance.RegisterInput("NextCharacter", HandleInput, this));
        HasSoloFocus = true;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    /// <summary>
    /// With nothing pending, the screen closes (destroying itself) and then asks the caller for the
    /// next ability. When unlocks are pending, confirming clears the list first, so OnClose
    /// destroys the screen without a second prompt.
    /// </summary>
    public void OnNextButton()
    {
        if (JustUpgraded.Count == 0)
        {
            OnClose();
            PrevScreen.NextAbility(Ability);
            return;
        }
        GenPop genPop = PopupManager.Instance.SpawnSimpleGenPop("Confirm Upgrades", "Do you want to apply your upgrades and change abilities?");
        genPop.AddButton("Apply Upgrades", delegate
        {
            JustUpgraded = new List<AbilityUpgradeTierObject>();
            PrevScreen.NextAbility(Ability);
            OnClose();
            genPop.Shutdown();
        });
        genPop.AddCancelButton(delegate
        {
            genPop.Shutdown();
        });
        genPop.Show();
    }

    /// <summary>
    /// Mirrors OnNextButton for the previous ability, except the caller is asked before closing in
    /// both branches.
    /// </summary>
    public void OnPreviousButton()
    {
        if (JustUpgraded.Count == 0)
        {
            PrevScreen.PrevAbility(Ability);
            OnClose();
            return;
        }
        GenPop genPop = PopupManager.Instance.SpawnSimpleGenPop("Confirm Upgrades", "Do you want to apply your upgrades and change abilities?");
        genPop.AddButton("Apply Upgrades", delegate
        {
            JustUpgraded = new List<AbilityUpgradeTierObject>();
            PrevScreen.PrevAbility(Ability);
            OnClose();
            genPop.Shutdown();
        });
        genPop.AddCancelButton(delegate
        {
            genPop.Shutdown();
        });
        genPop.Show();
    }

    /// <summary>
    /// Acts only on presses (AsBool true). Confirm, Undo and Cancel report the input as handled,
    /// while next and previous return false. Confirm Action is registered but has no case here.
    /// </summary>
    private bool HandleInput(string action, HandledInputObject inputValue)
    {
        bool retVal = false;
        switch (action)
        {
            case "NextCharacter":
                if (inputValue.AsBool)
                {
                    OnNextButton();
                }
                break;
            case "PrevCharacter":
                if (inputValue.AsBool)
                {
                    OnPreviousButton();
                }
                break;
            case "Confirm":
                if (inputValue.AsBool)
                {
                    retVal = true;
                }
                break;
            case "ScoutDungeon":
                if (inputValue.AsBool)
                {
                    OnUndoButton();
                    retVal = true;
                }
                break;
            case "Cancel":
                if (inputValue.AsBool)
                {
                    OnClose();
                    retVal = true;
                }
                break;
        }
        return retVal;
    }

    public void OnAbilitySelected(PlayerSkill skill)
    {
    }

    /// <summary>
    /// Returns null here rather than Character.
    /// </summary>
    public PlayerBaseClass GetCurrentCharacter()
    {
        return null;
    }

    public void MouseOver(PlayerSkill skill)
    {
    }

    public void AbilityUpgraded(PlayerSkill skill)
    {
    }

    public void RefreshScreen()
    {
    }

    public void MouseExit(PlayerSkill skill)
    {
    }
}
