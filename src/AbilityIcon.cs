/*
 * Drives one skill slot in a grid list. SetSkill fills the icon art, the locked and unlockable
 * badges, the charge pips, the tooltip and the equipped markers from a PlayerSkill. Pointer events
 * then report back to the owning AbilityIconHelper screen. OnPointerClick records whether the
 * click was a right click before passing the event to the base class. OnSelect reads that flag and
 * either toggles the skill for combat or reports the selection to the screen. Hovering shows the
 * tooltip, a video preview and the highlight, and leaving hides them.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using UnityEngine.Video;

public class AbilityIcon : GridListItem,IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    /// <summary>
    /// Owning screen that receives selection, hover and refresh calls, and that supplies the
    /// current character for the active-ability limit.
    /// </summary>
    public AbilityIconHelper Screen;

    PlayerSkill Skill;
    public Image Art;
    public Image Locked;
    public Image UnLockedable;
    [SerializeField] Transform NumChargesRemaining = default;
    public GameObject IsEquippedObject;

    public GameObject OffensiveImage;
    public GameObject SupportImage;
    [SerializeField] GameObject PreviewPrefab;

    [SerializeField] AbilityToolTipUi TooltipInfo;

   
    

    bool ShowUpgradesOnClick = false;

    /// <summary>
    /// Set from SetSkill's isSkillTreeOpen argument; it gates right-click toggling in OnSelect.
    /// </summary>
    public bool ToggleAbilityAllowed = false;

    public PlayerSkill CurSkill
    {
        get { return Skill; }
    }

    /// <summary>
    /// Set by OnPointerClick on each click and read by OnSelect to choose between toggling and
    /// selecting.
    /// </summary>
    bool WasRightClick = false;

    /// <summary>
    /// Video preview created on the first hover for a skill with a preview location and reused on
    /// later hovers; SetSkill and OnDisable destroy it.
    /// </summary>
    GameObject Preview;

    public override void OnSelect(PointerEventData eventData)
    {
        if (Skill != null)
        {
            if (WasRightClick)
            {
                // Toggling only applies to unlocked skills while the skill tree is open; in any
                // other case a right click only reaches the base selection.
                if(ToggleAbilityAllowed && Skill.IsUnlocked)
                {
                    if (Skill.IsBeingUsedForCombat)
                    {
                        FModSounds.Instance.PlayOneShot(FModEvents.Toggle);
                        Skill.IsBeingUsedForCombat = false;
                    }
                    else
                    {
                        // Enabling is capped but disabling is not: with NumActiveAbilitiesRequired
                        // of 3 and 3 skills already active, the click enables nothing.
                        if(Screen.GetCurrentCharacter().GetPlayerSkillsCurrentlyActivated().Count < Screen.GetCurrentCharacter().NumActiveAbilitiesRequired)
                        {
                            FModSounds.Instance.PlayOneShot(FModEvents.Toggle);
                            Skill.IsBeingUsedForCombat = true;
                        }
                    }
                    // The refresh runs even when the cap blocked the toggle, and then this icon's
                    // equipped markers are redrawn.
                    Screen.RefreshScreen();
                    UpdateActiveIcons();
                }
            }
            else
            {
                Screen.OnAbilitySelected(Skill);
            }
        }
        base.OnSelect(eventData);
    }

    /// <summary>
    /// Rebuilds the icon's visuals for the given skill. The old preview is destroyed first, so a
    /// preview from the previous skill cannot linger.
    /// </summary>
    public void SetSkill(PlayerSkill skill,bool isSkillTreeOpen=false,bool showAsUnlockable=false)
    {
        if (Preview != null)
        {
            Destroy(Preview);
        }

        Skill = skill;
        Art.overrideSprite = skill.GetIconSprite();

        if (OffensiveImage != null)
        {
            OffensiveImage.SetActive(!skill.ForUseOnAlly);
            SupportImage.SetActive(skill.ForUseOnAlly);
        }

        // Locked skills are drawn with the grayscale material and show either the unlockable badge
        // or the lock badge, never both.
        if (!Skill.IsUnlocked)
        {
            Art.material = GlobalPrefabs.Instance.GrayscaleUiMaterial;
            if (showAsUnlockable)
            {
                UnLockedable.gameObject.SetActive(true);
                Locked.gameObject.SetActive(false);
            }
            else
            {
                UnLockedable.gameObject.SetActive(false);
                Locked.gameObject.SetActive(true);
            }
        }
        else
        {
            Art.material = null;
            Locked.gameObject.SetActive(false);
            UnLockedable.gameObject.SetActive(false);
        }
        
        if(NumChargesRemaining != null && skill != null)
        {
            if (skill.IsUnlocked)
            {
                NumChargesRemaining.gameObject.SetActive(true);
                // Each child of NumChargesRemaining is one pip. Pips beyond MaxUses are hidden,
                // and shown pips turn on their second child for spent uses. With MaxUses 3 and 1
                // use remaining, pip 0 has its overlay off and pips 1 and 2 have it on.
                for (int i = 0; i < NumChargesRemaining.childCount; ++i)
                {
                    if (i < skill.UpgradeData.MaxUses)
                    {
                        NumChargesRemaining.GetChild(i).gameObject.SetActive(true);
                        if (i < skill.UpgradeData.CurrentUsesRemaining)
                        {
                            NumChargesRemaining.GetChild(i).GetChild(1).gameObject.SetActive(false);
                        }
                        else
                        {
                            NumChargesRemaining.GetChild(i).GetChild(1).gameObject.SetActive(true);
                        }
                    }
                    else
                    {
                        NumChargesRemaining.GetChild(i).gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                NumChargesRemaining.gameObject.SetActive(false);
            }
        }

        if(TooltipInfo != null)
        {
            TooltipInfo.SetSkill(skill);
        }

        UpdateActiveIcons();


        ToggleAbilityAllowed = isSkillTreeOpen;
    }

    /// <summary>
    /// The equipped frame appears only for unlocked skills, and its first child marks whether the
    /// skill is active for combat.
    /// </summary>
    void UpdateActiveIcons()
    {
        if (IsEquippedObject != null)
        {
            IsEquippedObject.gameObject.SetActive(Skill.IsUnlocked);
            IsEquippedObject.transform.GetChild(0).gameObject.SetActive(Skill.IsBeingUsedForCombat);
        }
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
        WasRightClick = eventData.button == PointerEventData.InputButton.Right;

        // On the world map outside a city, right clicks are dropped: the flag is cleared and the
        // base click handling is skipped.
        if (GameSceneManager.Instance.CurrentWorldState == WorldState.WORLD_MAP && WasRightClick && !CityViewerController.Instance.IsInCity)
        {
            WasRightClick = false;
            return;
        }

        if (TooltipInfo != null)
        {
            TooltipInfo.gameObject.SetActive(false);
        }

        base.OnPointerClick(eventData);
    }

    /// <summary>
    /// Only icons with an OffensiveImage assigned change their highlight or send hover
    /// notifications to the screen.
    /// </summary>
    public override void SetHighlight(bool visible)
    {
        if (OffensiveImage != null)
        {
            base.SetHighlight(visible);
            if (Skill != null)
            {
                if (visible)
                {
                    Screen.MouseOver(Skill);

                }
                else
                {
                    Screen.MouseExit(Skill);
                }
            }
        }
    }

    public override void OnPointerEnter(PointerEventData eventData)
    {
        if (Skill != null)
        {
            Screen.MouseOver(Skill);
        }

        // The preview is parented to the object named Canvas and placed 180 units above the icon.
        // The clip is loaded only when the instance is first created.
        if (Skill.PreviewLocation != "")
        {
            if (Preview == null)
            {
                Preview = Instantiate(PreviewPrefab, GameObject.Find("Canvas").transform);
                Preview.GetComponentInChildren<VideoPlayer>().clip = Loader.Instance.LoadVideo(Skill.PreviewLocation);
            }

            Preview.transform.position = this.transform.position + new Vector3(0, 180, 0);
            Preview.gameObject.SetActive(true);
        }


        if (TooltipInfo != null)
        {
            TooltipInfo.gameObject.SetActive(true);
            TooltipInfo.SetSkill(Skill);
        }
        SetHighlight(true);



    }

    void OnDisable()
    {
        if (Preview != null)
        {
            Destroy(Preview);
        }
    }

    public override void OnPointerExit(PointerEventData eventData)
    {
        base.OnPointerExit(eventData);
        // This only hides the preview; the object stays until SetSkill or OnDisable destroys it.
        if (Skill.PreviewLocation != "")
        {
            if (Preview != null)
            {
                Preview?.gameObject?.SetActive(false);
            }
        }


        if (TooltipInfo != null)
        {
            TooltipInfo.gameObject.SetActive(false);
        }
        SetHighlight(false);
    }
}
