/*
 * Drives one slot of the turn order strip. A slot shows a character's portrait or class icon,
 * elite or veteran badges, a health bar and status icons, or else serves as the end-of-round
 * divider. The health bar follows EventManager's HP change event for as long as the slot is
 * enabled. PositionSlot and SetHighlighted move the slot with FloatTween objects, which coroutines
 * advance each frame. The pointer handlers send hover to the character's PlayerStatsUI when there
 * is one; otherwise they outline the stage object and show the targeting UI. A right-click on an
 * enemy opens its codex entry.
 */
using System.Collections;
using System.Collections.Generic;
using TinyTween;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TurnOrderSlotUI : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    [SerializeField] private Image Portrait;
    [SerializeField] private TioPortraits TioPortrait;
    [SerializeField] Animator Anim;
    [SerializeField] private RectTransform Rect;
    [SerializeField] private Image IconSelected;
    [SerializeField] private Image IconChannelAlly;
    [SerializeField] private Image IconChannelEnemy;
    [SerializeField] private Image IconGoodGuy;
    [SerializeField] private Image IconBadGuy;
    [SerializeField] private Image IconOffensive;
    [SerializeField] private Image IconDefensive;
    [SerializeField] private Image IconWait;
    [SerializeField] private Image IconReinforcements;
    [SerializeField] private Image IconHazards;
    [SerializeField] private RectTransform Health;
    [SerializeField] private Image EliteIcon;
    [SerializeField] private Image VeteranIcon;
    [SerializeField] private TextMeshProUGUI ClassIcon;
    [SerializeField] private TextMeshProUGUI Text;


    public BaseClass Character;
    public TurnOrderCalculationObject Data;
    public CanvasGroup CanvasGroup;
    public bool IsEndOfRoundDiv;
    private bool IsHighlighted;
    private FloatTween Tween = new FloatTween();
    private FloatTween HighlightTween = new FloatTween();

    /// <summary>
    /// A slot counts as reinforcements only if SetIcon turned on its reinforcements icon.
    /// </summary>
    public bool IsReinforcements()
    {
        return IconReinforcements.gameObject.activeSelf;
    }

    /// <summary>
    /// Marks the slot as a divider without clearing Character or any icons.
    /// </summary>
    public void SetAsRoundDiv(bool playIntro)
    {

        if (playIntro == true)
        {
            Anim.Play("Intro");
        }
        else
        {
            Anim.Play("Idle");
        }


        IsEndOfRoundDiv = true;
    }
    /// <summary>
    /// The text object is switched on here because nothing else in the slot enables it.
    /// </summary>
    public void SetText(string txt)
    {
        Text.gameObject.SetActive(true);
        Text.SetText(txt);
    }

    /// <summary>
    /// Subscribing in OnEnable and unsubscribing in OnDisable means only enabled slots react to HP
    /// changes, and the handler is never added twice.
    /// </summary>
    public void OnEnable()
    {
        EventManager.Instance.OnBaseClassHpChanged += Instance_OnBaseClassHpChanged;
    }

    private void Instance_OnBaseClassHpChanged(BaseClass character, float percentHpRemaining)
    {
        if (character == Character)
        {
            // The bar is 50 units wide at full health, so 0.5 remaining gives a width of 25 and a
            // height of 8.
            Health.sizeDelta = new Vector2(50 * percentHpRemaining, 8);
        }
    }

    public void OnDisable()
    {
        EventManager.Instance.OnBaseClassHpChanged -= Instance_OnBaseClassHpChanged;
    }
   

    public void SetCharacter(BaseClass bc, TurnOrderIconEnum icon, bool playIntro, string animOverride)
    {
        if (bc != null)
        {
            Character = bc;

            // A good guy with a portrait image uses overrideSprite and hides the class icon and
            // the Tio portrait. Without a portrait image, the class icon text and the Tio portrait
            // are used and the plain Portrait image is hidden.
            if (bc.IsGoodGuy == true)
            {
                if (bc.PortraitImage != null)
                {
                    ClassIcon.gameObject.SetActive(false);
                    TioPortrait.gameObject.SetActive(false);
                    Portrait.overrideSprite = bc.PortraitImage;
                    // Setting filterMode changes the texture itself, so every image drawn from
                    // that texture uses point filtering.
                    Portrait.overrideSprite.texture.filterMode = FilterMode.Point;
                }
                else
                {
                    ClassIcon.SetText(Character.ClassIcon);
                    Portrait.gameObject.SetActive(false);
                    TioPortrait.SetCharacter(bc);
                }



                EliteIcon.gameObject.SetActive(false);
                VeteranIcon.gameObject.SetActive(false);
            }
            else
            {
                // The casts require non-good-guys to be BaseEnemy. Enemies always use
                // Portrait.sprite rather than overrideSprite.
                EliteIcon.gameObject.SetActive(((BaseEnemy)bc).Variant == EnemyVariantType.Elite );
                VeteranIcon.gameObject.SetActive(((BaseEnemy)bc).Variant == EnemyVariantType.Veteran);

                ClassIcon.gameObject.SetActive(false);
                TioPortrait.gameObject.SetActive(false);
                Portrait.sprite = bc.PortraitImage;
                Portrait.sprite.texture.filterMode = FilterMode.Point;
            }
            
            // This sets the starting bar width from the current HP percent; the HP event keeps it
            // updated afterwards.
            Health.sizeDelta = new Vector2(50 * bc.GetCurStatPercent(CharacterEnums.CharacterSubStats.HP), 8);
        }
        else
        {
            // Without a character, only the portrait elements are cleared, and the animation and
            // icon below still apply.
            ClassIcon.SetText("");
            Portrait.gameObject.SetActive(false);
            TioPortrait.gameObject.SetActive(false);
        }

        // A non-empty animOverride takes priority over playIntro; an empty string means no
        // override.
        if(animOverride != "")
        {
            Anim.Play(animOverride);
        }
        else if (playIntro == true)
        {
            Anim.Play("Intro");
        }
        else
        {
            Anim.Play("Idle");
        }

        SetIcon(icon);
    }

    /// <summary>
    /// Icons are only switched on here, except that Wait, Reinforcements and Hazards switch the
    /// GoodGuy icon off. Icons set by earlier calls therefore stay active.
    /// </summary>
    public void SetIcon(TurnOrderIconEnum icon)
    {
        switch (icon)
        {
            case TurnOrderIconEnum.ChannelAlly: IconChannelAlly.gameObject.SetActive(true); break;
            case TurnOrderIconEnum.ChannelEnemy: IconChannelEnemy.gameObject.SetActive(true); break;
            case TurnOrderIconEnum.GoodGuy: IconGoodGuy.gameObject.SetActive(true); break;
            case TurnOrderIconEnum.BadGuy: IconBadGuy.gameObject.SetActive(true); break;
            case TurnOrderIconEnum.Wait: IconGoodGuy.gameObject.SetActive(false); IconWait.gameObject.SetActive(true); break;
            case TurnOrderIconEnum.Reinforcements: IconGoodGuy.gameObject.SetActive(false); IconReinforcements.gameObject.SetActive(true); break;
            case TurnOrderIconEnum.Hazards: IconGoodGuy.gameObject.SetActive(false); IconHazards.gameObject.SetActive(true); break;
        }
    }

    public void PlayExitAnim()
    {
        Anim.Play("DropOff");
    }

    public void SetSelected(bool vis)
    {
        IconSelected.gameObject.SetActive(vis);
    }

    public void SetHighlighted(bool vis, bool isDefensive)
    {
      
        // The lift tween starts only when the highlight state changes, so repeated calls with the
        // same value don't restart it; the offensive or defensive icon is still refreshed.
        if (IsHighlighted != vis)
        {
            StartCoroutine(_tweenHighlighted(vis));
        }

        IsHighlighted = vis;
        



        // Only one of the offensive and defensive icons can be visible at a time.
        if(isDefensive == true)
        {
            IconOffensive.gameObject.SetActive(false);
            IconDefensive.gameObject.SetActive(vis);    
        }
        else
        {
            IconDefensive.gameObject.SetActive(false);
            IconOffensive.gameObject.SetActive(vis);

        }

    }

    /// <summary>
    /// The slot lifts by 5 units when highlighted and drops back to 0 when not, over 0.1 s, while
    /// its x position is kept.
    /// </summary>
    private IEnumerator _tweenHighlighted(bool vis)
    {
        HighlightTween.Start(Rect.anchoredPosition.y, vis ? -5 : 0, 0.1f, ScaleFuncs.QuadraticEaseOut);

        while (HighlightTween.State == TweenState.Running)
        {
            HighlightTween.Update(Time.deltaTime);
            Rect.anchoredPosition = new Vector2(Rect.anchoredPosition.x, HighlightTween.CurrentValue);
            yield return null;
        }
    }

    public void PositionSlot(float position)
    {
        // The coroutine reads the HighlightTween field each frame, so replacing the field means it
        // checks this new tween rather than the one it started.
        HighlightTween = new FloatTween();


        // A move already running is retargeted from its current value with a fresh 0.4 s duration,
        // so a second coroutine is not started.
        if (Tween.State == TweenState.Running)
        {
            Tween.Start(Tween.CurrentValue, position, 0.4f, ScaleFuncs.QuadraticEaseOut);
        }
        else
        {
            StartCoroutine(_tweenToPos(position));
        }
      
    }

    private IEnumerator _tweenToPos(float position)
    {
        Tween.Start(Rect.anchoredPosition.x, position, 0.4f, ScaleFuncs.QuadraticEaseOut);

        while (Tween.State == TweenState.Running)
        {
            Tween.Update(Time.deltaTime);
            // Forcing y to 0 means a position move cancels any highlight lift.
            Rect.anchoredPosition = new Vector2(Tween.CurrentValue, 0);
            yield return null;
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if(Character != null)
        {
            // Characters with a PlayerStatsUI use that panel's hover; others get a stage outline
            // and the targeting UI.
            PlayerStatsUI playerStatsUi = CombatEngineTIO.Instance.GetPlayerStatsUI(Character);

            if(playerStatsUi != null)
            {
                playerStatsUi.OnOver();
            }
            else
            {
                Character.StageObject.ShowOutline(true);
                CombatEngineTIO.Instance.ShowTargettingUi(Character);
            }
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (Character != null)
        {
            PlayerStatsUI playerStatsUi = CombatEngineTIO.Instance.GetPlayerStatsUI(Character);

            if (playerStatsUi != null)
            {
                playerStatsUi.OnOff(false);
            }
            else
            {
                Character.StageObject.ShowOutline(false);
                // The exit handler mirrors the enter handler, removing the outline and clearing
                // the targeting UI by passing null.
                CombatEngineTIO.Instance.ShowTargettingUi(null);
            }
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Only a right-click on an enemy opens the codex, looked up by the character's ClassName.
        if(eventData.button == PointerEventData.InputButton.Right && Character != null && Character.IsGoodGuy == false)
        {
            CodexDatabase.Instance.ShowCodex(Character.ClassName);
        }
    }
}
