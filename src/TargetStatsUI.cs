/*
 * Shows the current target's name, health and, through SetTargetDetails, its defense and the hit
 * chance for a skill, in a panel whose children Awake finds by name. SetCharacter swaps the
 * target. It deselects the previous one through EventManager and TurnOrderUi, then selects the new
 * one and builds its name from variant icons and channeling text. After that it always redraws the
 * health text and the width of the health mask. RefreshData passes the stored character back in,
 * so only the health is redrawn. Hide clears the stored character, so the next SetCharacter treats
 * any character as new.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TargetStatsUI : MonoBehaviour
{
    public static GameObject mUiWindowBeingDragged;
    private TextMeshProUGUI CharacterName;
    private TextMeshProUGUI CharacterDescription;
    private TextMeshProUGUI HealthText;
    private TextMeshProUGUI DefenseText;
    private TextMeshProUGUI ChanceToHitText;
    private GameObject TargetInfo;
    private static string DEFENSE_TEXT = "Target Defense <sprite name=\"defense\">";
    private static string HIT_CHANCE_TEXT = "Hero Hit Chance <sprite name=\"chanceToHit\">";

    [SerializeField] private RectTransform HealthMask;
    static int BAR_WIDTH = 320;

    [SerializeField] private TurnOrderUI TurnOrderUi;
    public BaseClass mCharacter;

    /// <summary>
    /// Children are looked up by path, so the prefab must contain HealthText, CharacterName, and an
    /// Info object holding Defense and ChanceToHit; Info starts hidden until SetTargetDetails shows
    /// it.
    /// </summary>
    private void Awake()
    {
        HealthText = transform.Find("HealthText").GetComponent<TextMeshProUGUI>();
        CharacterName = transform.Find("CharacterName").GetComponent<TextMeshProUGUI>();

        TargetInfo = transform.Find("Info").gameObject;
        TargetInfo.SetActive(false);
        DefenseText = transform.Find("Info/Defense").GetComponent<TextMeshProUGUI>();
        ChanceToHitText = transform.Find("Info/ChanceToHit").GetComponent<TextMeshProUGUI>();

        DefenseText.SetText("");
        ChanceToHitText.SetText("");
        CharacterName.SetText("");
    }

    /// <summary>
    /// Because the argument equals mCharacter, SetCharacter skips the selection and name block and
    /// only updates the health display.
    /// </summary>
    public void RefreshData()
    {
        if (mCharacter != null)
        {
            SetCharacter(mCharacter);
        }
    }

    public void SetCharacter(BaseClass character)
    {

        // The old target is deselected only when a different character replaces it; passing the
        // same character again fires no events.
        if (mCharacter != null)
        {
            if (character != mCharacter)
            {
                EventManager.Instance.TriggerCharacterTargetted(mCharacter, false);
                TurnOrderUi.SetSelected(mCharacter, false);
            }
        }


        if (character != mCharacter)
        {
            EventManager.Instance.TriggerCharacterTargetted(character, true);
            TurnOrderUi.SetSelected(character, true);

            string name = character.CharacterInfo.FirstLastName;

            // An empty first and last name falls back to the class display name.
            if(name == "")
            {
                name = character.ClassNameDisplay;
            }

            if (character.IsGoodGuy == false)
            {
                // The cast requires every character that is not a good guy to be a BaseEnemy.
                BaseEnemy enemy = (BaseEnemy)character;

                // An elite boss gets EliteBossIcon, another elite gets EliteIcon, a veteran gets
                // VeteranIcon and a normal boss gets BossIcon; a normal non-boss gets no prefix.
                switch (enemy.Variant){
                    case EnemyVariantType.Elite:
                        if(enemy.IsBoss == true)
                        {
                            name = Utility.EliteBossIcon + name;
                        }
                        else
                        {
                            name = Utility.EliteIcon + name;
                        }
                    break;
                    case EnemyVariantType.Veteran:
                        name = Utility.VeteranIcon + name;
                    break;
                    case EnemyVariantType.Normal:
                        if (enemy.IsBoss == true)
                        {
                            name = Utility.BossIcon + name;
                        }
                    break;
                }
            }


            

            // Channeling text goes after the name and its icon prefix, and only for enemies.
            if(character.IsChanneling() && !character.IsGoodGuy)
            {

                name += (" " + ((BaseEnemy)character).GetChannelingText());
            }

            
            CharacterName.SetText(name);

            mCharacter = character;
        }

        // Both values are rounded before display; for example 47.6 HP of 120 shows "48/120".
        int current = Utility.RoundToInt(character.GetSubStat(CharacterEnums.CharacterSubStats.HP).BaseValue);
        int max = Utility.RoundToInt(character.GetSubStat(CharacterEnums.CharacterSubStats.HP).GetMaxHP());

        if (character.HasBuff(ResistType.OVERSHIELD))
        {
            HealthText.SetText(current + "/" + max + " " + character.GetDamageShieldAmountWithIcon());
        }
        else
        {
            HealthText.SetText(current + "/" + max);
        }

        // The ratio uses the rounded numbers: 48/120 = 0.4, which gives a mask width of 128 out of
        // 320.
        SetHealthPercent(current/(float)max);

    }

    public void Show()
    {
        // The panel shows only while the console flag is on and no effects zoom override is
        // active; otherwise Hide also drops the current target.
        if(ConsoleInitializer.mShowHitChanceDetails == true && !CameraAnimManager.Instance.EffectsZoomOverride)
        {
            if(CombatEngineTIO.Instance.IsCombatActive == true)
            {
                // The panel sits lower during combat (y -165) than outside it (y -50).
                GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -165);
            }
            else
            {
                GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -50);

            }

            gameObject.SetActive(true);
        }
        else
        {
            Hide();
        }
    }

    /// <summary>
    /// Setting mCharacter to null means the next SetCharacter fires the targeted events and turn
    /// order selection again.
    /// </summary>
    public void Hide()
    {
        if(mCharacter != null)
        {
            EventManager.Instance.TriggerCharacterTargetted(mCharacter, false);
            TurnOrderUi.SetSelected(mCharacter, false);
        }
        TargetInfo.SetActive(false);
        gameObject.SetActive(false);
        mCharacter = null;
    }

    /// <summary>
    /// If any argument is null, the method returns early and leaves the panel as it was.
    /// </summary>
    public void SetTargetDetails(BaseClass caster, BaseClass target, BaseSkill skill)
    {
        string grievousWoundsText = "";

        if(caster == null || target  == null || skill == null)
        {
            return;
        }

        // The grievous wounds note is added to the defense line only for good-guy targets.
        if (target != null && target.IsGoodGuy == true && target.HasDebuff(ResistType.GRIEVOUSWOUNDS))
        {
            grievousWoundsText = "\n<color=red>" + Resist.GetDescriptionFromEnum(ResistType.GRIEVOUSWOUNDS) + "</color>";
        }

        if (skill == null)
        {
            TargetInfo.SetActive(false);
            return;
        }
        else if (skill is PlayerSkill)
        {
            TargetInfo.SetActive(true);
            DefenseText.SetText("<sprite name=\"defense\"> Defense " + target.GetSubStat(CharacterEnums.CharacterSubStats.DEF).CalculatedValue.ToString("0.#") + "%" + grievousWoundsText);
            ChanceToHitText.SetText("<sprite name=\"chanceToHit\"> Hit Chance 100%");
        }
        else
        {
            TargetInfo.SetActive(true);
            DefenseText.SetText("<sprite name=\"defense\"> Defense " + target.GetSubStat(CharacterEnums.CharacterSubStats.DEF).CalculatedValue.ToString("0.#") + "%" +  grievousWoundsText);
            
            if(caster != null)
            {
                // An enchantment of this type on the caster's gear forces 100% and skips the
                // calculation.
                if(caster.Gear.AddEnchantmentBonusOfType(EnchantmentEffect.NeverMissBasicAttack) > 0)
                {
                    ChanceToHitText.SetText("<sprite name=\"chanceToHit\"> Hit Chance 100%");
                    return;
                }

            }
            

            // The colour depends on inclusive limits: 50 or below is red, above 50 up to 75 is
            // yellow, and above 75 is plain; for example 50 is red, 75 is yellow and 80 is
            // uncoloured.
            float chance = skill.CalculateChanceToHit(caster, target);
            string chanceStr = chance.ToString("0.#");

            if(chance <= 50)
            {
                chanceStr = "<color=red>" + chanceStr + "</color>";
            }
            else if(chance <= 75)
            {
                chanceStr = "<color=yellow>" + chanceStr + "</color>";
            }

            ChanceToHitText.SetText("<sprite name=\"chanceToHit\"> Hit Chance " + chanceStr + "%");
        }
    }

    /// <summary>
    /// The bar's width is BAR_WIDTH times percent and its height stays 24, so 1.0 gives a full 320
    /// and 0 gives an empty bar.
    /// </summary>
    void SetHealthPercent(float percent)
    {
        HealthMask.sizeDelta = new Vector2(BAR_WIDTH*percent, 24);
    }

}
