/*
 * Adapts the player stats panel for enemies. Awake hides the panel and starts a coroutine that
 * waits until a character with a portrait is assigned, then picks the rank badge and portrait.
 * OnOver brings the panel to the front and hides the other enemies' hover stats. It also records
 * the class in the shared CODEX_FORCED and shows the outline, the targeting UI and, on request,
 * full stats and range. A right click opens the codex for the class, and the blood fill height
 * reflects missing HP.
 */
using UnityEngine;
using System.Collections;
using TinyTween;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class EnemyStatsUI : PlayerStatsUI, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    [SerializeField] private TextMeshProUGUI mChanceToHit = default;

    private static string DEFENSE_ICON = "<sprite name=\"defense\"></size>";
    private static string HIT_CHANCE_ICON = "<sprite name=\"chanceToHit\"></size>";

    [SerializeField] TextMeshProUGUI ViewCodexText;

    [SerializeField] RectTransform mTargetInfoTransform;
    [SerializeField] RectTransform mTargetInfoTransformEndCap;
    private FloatTween HitStatsTween = new FloatTween();

    [SerializeField] CanvasGroup Group = default;

    [SerializeField] Image EnemyIcon = default;
    [SerializeField] Image EliteIcon = default;
    [SerializeField] Image VeteranIcon = default;
    [SerializeField] Image BossIcon = default;
    [SerializeField] Image EliteBossIcon = default;

    /// <summary>
    /// Class name of the last hovered enemy, shared by all enemy panels; it is cleared whenever any
    /// panel is enabled or disabled.
    /// </summary>
    public static string CODEX_FORCED = "";

    /// <summary>
    /// The blood fill uses this 50-unit size for both width and height.
    /// </summary>
    protected override float IconSize
    {
        get
        {
            return 50;
        }
    }

    public override void Awake()
    {
        base.Awake();
        Group.alpha = 0;
        StartCoroutine(_WaitForLoad());
    }

    protected override void OnEnable()
    {
        CODEX_FORCED = "";

        base.OnEnable();
    }

    protected override void OnDisable()
    {
        // remove overridden codex enemy name
        CODEX_FORCED = "";
        base.OnDisable();
    }

    public override void OnClick(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Right)
        {
            CodexDatabase.Instance.ShowCodex(mCharacter.ClassName);
        }
    }

    /// <summary>
    /// Polls once per frame until mCharacter and its portrait exist, since the character can be
    /// assigned after Awake.
    /// </summary>
    IEnumerator _WaitForLoad()
    {
        while (mCharacter == null || mCharacter.PortraitImage == null)
        {
            yield return null;
        }

        BaseEnemy asEnemy = mCharacter as BaseEnemy;
        // Bosses get the elite boss badge when their variant is Elite and the plain boss badge
        // otherwise. Non-bosses get the elite badge, the veteran badge or none, so at most one
        // badge is active.
        if (asEnemy.IsBoss)
        {
            if(asEnemy.Variant == EnemyVariantType.Elite)
            {
                EliteBossIcon.gameObject.SetActive(true);
                BossIcon.gameObject.SetActive(false);
                EliteIcon.gameObject.SetActive(false);
                VeteranIcon.gameObject.SetActive(false);
            }
            else
            {
                EliteBossIcon.gameObject.SetActive(false);
                BossIcon.gameObject.SetActive(true);
                EliteIcon.gameObject.SetActive(false);
                VeteranIcon.gameObject.SetActive(false);
            }
            
        }
        else if (asEnemy.Variant == EnemyVariantType.Elite)
        {
            EliteBossIcon.gameObject.SetActive(false);
            BossIcon.gameObject.SetActive(false);
            EliteIcon.gameObject.SetActive(true);
            VeteranIcon.gameObject.SetActive(false);
        }
        else if (asEnemy.Variant == EnemyVariantType.Veteran)
        {
            EliteBossIcon.gameObject.SetActive(false);
            BossIcon.gameObject.SetActive(false);
            EliteIcon.gameObject.SetActive(false);
            VeteranIcon.gameObject.SetActive(true);
        }
        else
        {

            EliteBossIcon.gameObject.SetActive(false);
            BossIcon.gameObject.SetActive(false);
            EliteIcon.gameObject.SetActive(false);
            VeteranIcon.gameObject.SetActive(false);
        }

        EnemyIcon.overrideSprite = mCharacter.PortraitImage;
        
        while (Group.alpha < 1)
        {
            Group.alpha += .1f * Time.deltaTime;
        }
    }

    /// <summary>
    /// Hiding every other enemy's hover stats first leaves only this enemy's stats visible.
    /// </summary>
    public override void OnOver(bool showFullStats, bool includeAttackRange = true)
    {
        transform.SetAsLastSibling();
        foreach (BaseClass enemies in CombatEngineTIO.Instance.GetEnemies())
        {
            if (enemies != mCharacter)
            {
                PlayerStatsUI enemyStat = CombatEngineTIO.Instance.GetPlayerStatsUI(enemies);
                if (enemyStat != null)
                {
                    enemyStat.HoverStatsUi.gameObject.SetActive(false);
                }
            }
        }

        CODEX_FORCED = mCharacter.ClassName;
        // The hint uses the controller view-button sprite or the right-click sprite. With extra
        // debug enabled, the enemy's final point worth is appended.
        ViewCodexText.SetText(TioInputManager.UsingController ? "<sprite name=\"XboxOne-view\"> View Codex" : "<sprite name=\"PC-rightClick\"> View Codex");
        if (Boot.EnableExtraDebug)
        {
            ViewCodexText.SetText((TioInputManager.UsingController ? "<sprite name=\"XboxOne-view\"> View Codex" : "<sprite name=\"PC-rightClick\"> View Codex") + "\n\n" + (mCharacter as BaseEnemy).PointWorthFinal);
        }

        IsHighlighted = true;
        mCharacter.StageObject.ShowOutline(true, Color.red, false);

        CombatEngineTIO.Instance.ShowTargettingUi(mCharacter);
        if (showFullStats)
        {
            // The highlight shows only outside active combat, while the movement and attack range
            // shows only during combat and only when includeAttackRange is set.
            if (!CombatEngineTIO.Instance.IsCombatActive)
            {
                ShowHighlight();
            }

            if (showFullStats && !UseItemMode)
            {
                HoverStatsUi.gameObject.SetActive(true);

                if (CombatEngineTIO.Instance.IsCombatActive && includeAttackRange)
                {
                    ShowMovAtkRange(true);
                }
            }
        }
    }

    /// <summary>
    /// Reads the HP sub-stat's Percent rather than the argument. The fill height is the missing
    /// share of 50 units: 30% HP gives 50 - 15 = 35.
    /// </summary>
    public override void SetHealthPercent(float percent)
    {
        CharacterStatObject hp = mCharacter.GetSubStat(CharacterEnums.CharacterSubStats.HP);
        BloodFill.rectTransform.sizeDelta = new Vector2(IconSize, Mathf.Min(IconSize, IconSize - (hp.Percent * IconSize)));
    }

    /// <summary>
    /// Steps HitStatsTween each frame while it runs and sets mTargetInfoTransform's width to the
    /// tween value. It places the end cap at x = 10 - width and fades the group in as the width
    /// grows past 50, reaching alpha 1 at width 150.
    /// </summary>
    IEnumerator AnimateTargetInfo(bool show)
    {
        yield return null;

        while (HitStatsTween.State == TweenState.Running)
        {
            HitStatsTween.Update(Time.deltaTime);
            mTargetInfoTransform.sizeDelta = new Vector2(HitStatsTween.CurrentValue, mTargetInfoTransform.sizeDelta.y);
            mTargetInfoTransformEndCap.anchoredPosition = new Vector2(-mTargetInfoTransform.sizeDelta.x + 10f, -1);
            Group.alpha = (mTargetInfoTransform.sizeDelta.x - 50f) * .01f;
            yield return null;
        }
    }
}
