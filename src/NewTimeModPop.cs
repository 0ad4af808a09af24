/*
 * Popup announcing a time modifier during a dungeon. SetTimeMod copies the mod's data, applies
 * immediate effects for two mods and fills the text and icon. OnEnable blurs the camera, registers
 * Confirm input, reparents under a UI blocker and claims focus, and OnDisable undoes these and
 * triggers dialogue. The public sizing methods tween the mask and frame. OnConfirmClick starts the
 * exit animation, SendToTimeMeter passes the mod to the meter, and OnExit destroys the blocker.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using TinyTween;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class NewTimeModPop : InputHandlerBase
{
    [SerializeField] public TextMeshProUGUI NameText;
    [SerializeField] public TextMeshProUGUI DescriptionText;
    [SerializeField] public Button ConfirmButton;
    [SerializeField] public Image Icon;
    [SerializeField] public RectTransform MaskRect;
    [SerializeField] public RectTransform FrameRect;
    private DungeonTime DungeonTimeMeter;
    private TimePartyModifierCached Mod;
    /// <summary>
    /// Checked in both OnEnable and OnDisable so that blur and un-blur stay paired.
    /// </summary>
    protected bool DoBlurring = true;

    public bool HandleInput(string action, HandledInputObject inputValue)
    {
        // Confirm is only handled here with a controller; returning true marks the input as
        // consumed.
        if (action == "Confirm" && TioInputManager.UsingController)
        {
            if (inputValue.AsBool)
            {
                // Simulates a pointer click so the button's own click handlers run.
                ConfirmButton.OnPointerClick(new PointerEventData(EventSystem.current));
                return true;
            }
        }
        return false;
    }

    protected override void OnDisable()
    {
        if (DoBlurring)
            CameraAnimManager.Instance.Effects.UnDoBlur();

        EventManager.Instance.TriggerClosePrimaryPopup(this);
        base.OnDisable();
        TioInputManager.Instance.SetReticleVisible(true);
        // Clears the meter's reference to this popup.
        TioDungeons.Instance.MapManager.DungeonTime.TimeModPopup = null;

        EventManager.Instance.TriggerDynamicDialogueEvent(DialogueTriggerEnum.NEW_TIME_MOD,
            PartyManager.Instance.GetCurrentAliveParty(true, true)[0]);
        DynamicDialogueManager.Instance.PlayDialogue();
    }

    public void OnConfirmClick()
    {
        FModSounds.Instance.PlayOneShot(FModEvents.TimeModPopupClose);
        GetComponent<Animator>().SetTrigger("Exit");
        // Collapses the mask to 90 units and slides the popup back to y 0 over half a second.
        StartCoroutine(_expandPopupHeight(90f, 0.5f));
        StartCoroutine(_repositionFrame(0, 0.5f));
    }

    public void SendToTimeMeter()
    {
        DungeonTimeMeter.ApplyTimeModEffect(Mod);
    }

    public void OnExit()
    {
        // The parent is the UI blocker created in OnEnable, so destroying it removes the popup
        // too.
        Destroy(transform.parent.gameObject);
    }

    public override void OnEnable()
    {
        base.OnEnable();
        if(DoBlurring)
            CameraAnimManager.Instance.Effects.DoBlur();
        FModSounds.Instance.PlayOneShot(FModEvents.TimeModPopupShow);

        Inputs.Add(TioInputManager.Instance.RegisterInput("Confirm", HandleInput, this));
        TioInputManager.Instance.SetReticleVisible(true);
        HasSoloFocus = true;
        // Reparents under a fresh UI blocker, keeping local layout values.
        transform.SetParent(GlobalPrefabs.Instance.CreateUiBlocker(false), false);
        EventManager.Instance.TriggerMakePrimaryPopupFocus(this);
    }

    /// <summary>
    ///     Finalizes the mod and sets it into motion
    /// </summary>
    /// <param name="mod">Time Mod</param>
    public void SetTimeMod(TimePartyModifierCached mod, DungeonTime dungeonTimeMeter, bool skipPopup = false)
    {
        TioDungeons.Instance.AbortTileTraversal = true;
        Mod = mod;
        TimePartyModifier time = DynamicDataManager.Instance.GetTimeMod(mod.ModEnum);
        
        // Copies PlainText and Value from the data entry onto the cached mod; the switch below may
        // overwrite PlainText.
        mod.PlainText = time.PlainText;
        DungeonTimeMeter = dungeonTimeMeter;

        NameText.SetText(time.Name);
        mod.Value = time.Value;
        
        switch (mod.ModEnum)
        {
            case TimePartyModEnum.MISPLACED_PROVISIONS:
                // Candidates are consumable, purchasable, stealable items.
                IList<Item> items =
                    PartyManager.Instance.InventoryItems.Where(item =>
                        item.itemType == ItemType.Consumable && item.Purchasable && item.IsStealable).ToList();
                for (int i = 0; i < items.Count; i++)
                {
                    if (items[i].itemAttributes.Find((ItemAttribute a) => { return a.attributeName == "Camp"; }) != null)
                    {
                        // Decrementing i makes the item that slides into slot i get checked next,
                        // so adjacent Camp items are all removed.
                        items.RemoveAt(i--);
                    }
                }
                if (items.Count == 0)
                {
                    // With nothing to take, 50 gold is removed only if affordable; with 40 gold
                    // the "nothing of value" text is shown instead.
                    if (GuildManager.Instance.Gold >= 50)
                    {
                        mod.PlainText = $"You lost 50{Utility.CoinAbbrev}.";
                        GuildManager.Instance.ModifyGold(-50, GuildManager.GoldOriginType.MiscIncome, false);
                    }
                    else
                    {
                        mod.PlainText = $"Luckily, nothing of value was lost this time.";
                    }
                }
                else
                {
                    // The integer Random.Range excludes its maximum, so any index from 0 to
                    // Count-1 can be picked.
                    Item item = items[UnityEngine.Random.Range(0, items.Count)];
                    PartyManager.Instance.RemoveItemFromInventory(item, false);
                    // Fills the {[PARAM1]} placeholder with the lost item's name.
                    mod.PlainText = mod.PlainText.Replace("{[PARAM1]}", item.DisplayName);
                }
                break;
            case TimePartyModEnum.MORTAL_REMINDER:
            {
                var bc = PartyManager.Instance.GetCurrentAliveParty(true, true)[0];
                // The first alive party member has CurrentBleedOutPips set to 2, and its stats UI
                // is refreshed.
                bc.CurrentBleedOutPips = 2;
                mod.PlainText = mod.PlainText.Replace("{[PARAM1]}", bc.CharacterInfo.FirstName);
                CombatEngineTIO.Instance.UpdatePlayerStatsUI(bc);
                break;
            }
        }

        DescriptionText.SetText($"{time.Description}\n\n{mod.PlainText}");

        Sprite image =
            Loader.Instance.LoadSpriteAsset("Art/UI/timeModIcons/" + time.Image + ".png", BundleEnum.UiArt);
        Icon.overrideSprite = image;
    }

    public void ExpandHeightOfPopup()
    {
        RectTransform rectTransform = GetComponent<RectTransform>();
        // Frame height is the text height plus 90 plus 60. A text height of 100 gives a frame of
        // 250, a mask tweened to 330 and the popup moved to y 125.
        float endValue = DescriptionText.preferredHeight + 90 + 60;
        FrameRect.sizeDelta = new Vector2(FrameRect.sizeDelta.x, endValue);

        StartCoroutine(_expandPopupHeight(endValue + 80, 0.5f));
        StartCoroutine(_repositionFrame(endValue * 0.5f, 0.5f));
    }

    public void ExpandWidthOfPopup1()
    {
        // The width grows in two steps: 35 over 0.5 seconds, then 315 over about 0.167 seconds.
        float endValue = 35;
        StartCoroutine(_expandPopupWidth(endValue, 0.5f));
    }
    public void ExpandWidthOfPopup2()
    {
        float endValue = 315;
        StartCoroutine(_expandPopupWidth(endValue, 0.16666f));
    }

    /// <summary>
    /// Tweens from the current width and applies it once per frame until the tween stops running;
    /// Time.deltaTime makes it follow the time scale.
    /// </summary>
    private IEnumerator _expandPopupWidth(float endSize, float time)
    {
        var fader = new FloatTween();
        fader.Start(MaskRect.sizeDelta.x, endSize, time, ScaleFuncs.Linear);
        while (fader.State == TweenState.Running)
        {
            fader.Update(Time.deltaTime);
            MaskRect.sizeDelta = new Vector2(fader.CurrentValue, MaskRect.sizeDelta.y);
            yield return null;
        }
    }

    private IEnumerator _expandPopupHeight(float endSize, float time)
    {
        var fader = new FloatTween();
        fader.Start(MaskRect.sizeDelta.y, endSize, time, ScaleFuncs.Linear);
        while (fader.State == TweenState.Running)
        {
            fader.Update(Time.deltaTime);
            MaskRect.sizeDelta = new Vector2(MaskRect.sizeDelta.x, fader.CurrentValue);
            yield return null;
        }
    }

    private IEnumerator _repositionFrame(float endSize, float time)
    {
        var rt = GetComponent<RectTransform>();

        var fader = new FloatTween();
        // Position eases out with a sine curve, while the size tweens are linear.
        fader.Start(rt.anchoredPosition.y, endSize, time, ScaleFuncs.SineEaseOut);
        while (fader.State == TweenState.Running)
        {
            fader.Update(Time.deltaTime);
            rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, fader.CurrentValue);
            yield return null;
        }
    }
}
