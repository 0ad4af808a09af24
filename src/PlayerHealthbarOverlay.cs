/*
 * Draws a character's overhead overlay: it follows the head on screen, shows enemy health and
 * shield bars with a damage preview, and spawns floating status texts. SetCharacter must run
 * first, because Update and every other method read the stored character. For good guys,
 * SetCharacter destroys the health and shield containers, and the bar logic runs only for enemies.
 * Each frame, Update resizes the bars from current over maximum values and shrinks the preview
 * segments so they never extend past the bars. UpdateDamagePreviews sizes a hypothetical hit, with
 * the shield absorbing first and the remainder shown on health. AddStatusText and _ShowText spawn
 * the text prefabs and record timing.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PlayerHealthbarOverlay : MonoBehaviour
{
    private BaseClass           mCharacter;
    /// <summary>
    /// Set by _ShowText to how long the latest status text should last. It is 1.5 until the first
    /// text is shown.
    /// </summary>
    private float               mCurrentAnimLength     = 1.5f;
    /// <summary>
    /// Time.time when the latest status text was shown. ForceAdvanceToNextStatusText resets it to
    /// zero.
    /// </summary>
    private float               mLastTextShown;
    private float               mContinueEarlyTime     = -1f;

    [SerializeField]
    private RectTransform DamagePreview;
    [SerializeField]
    private RectTransform ShieldDamagePreview;
    [SerializeField]
    private Transform     Container;

    public RectTransform ShieldContainer;
    public RectTransform ShieldBar;

    public Animator ShieldBGAnimator;

    public RectTransform HpContainer;
    public RectTransform HpBar;
    
    public GameObject EliteIcon;
    public GameObject VeteranIcon;

    public CanvasGroup CanvasGroup;
    public Animator BGAnimator;

    /// <summary>
    /// Hides all previews before storing the character. The enemy branch casts to BaseEnemy; a
    /// non-enemy that is not a good guy gives a null cast, and reading Variant then throws.
    /// </summary>
    public void SetCharacter(BaseClass character)
    {
        DamagePreview.gameObject.SetActive(false);
        ShieldDamagePreview.gameObject.SetActive(false);
        ShieldContainer.gameObject.SetActive(false);
        mCharacter = character;
        if (mCharacter.IsGoodGuy)
        {
            Destroy(HpContainer.gameObject);
            Destroy(ShieldContainer.gameObject);
        }
        else
        {
            EliteIcon.SetActive((character as BaseEnemy).Variant == EnemyVariantType.Elite);
            VeteranIcon.SetActive((character as BaseEnemy).Variant == EnemyVariantType.Veteran);
        }
    }

    public BaseClass GetCharacter()
    {
        return mCharacter;
    }

    /// <summary>
    /// A zero amount clears both previews and resets the animators. Example: shield 20 of 40,
    /// health max 100, amount 30. The shield preview covers the full shield, 10 carries over, and
    /// the health preview is 0.1 of the container width.
    /// </summary>
    public void UpdateDamagePreviews(float number)
    {
        if (!mCharacter.IsGoodGuy && HpBar != null)
        {
            if (number == 0)
            {
                BGAnimator.Play("Idle");
                DamagePreview.gameObject.SetActive(false);
                ShieldBGAnimator.Play("Idle");
                ShieldDamagePreview.gameObject.SetActive(false);
            }
            else
            {
                Debug.Log("Damage Preview Amount = " + number);
                DamagePreview.gameObject.SetActive(true);

                float curShield = 0;
                float shieldPercentageAfterDamage = 0;

                // Damage the shields obviously
                if (ShieldBar != null)
                {
                    curShield = mCharacter.GetDamageShieldAmount();
                    if (curShield <= 0) 
                    {
                        ShieldBar.gameObject.SetActive(false);
                    }
                    else
                    {
                        ShieldBar.gameObject.SetActive(true);
                        float maxShield = mCharacter.GetDamageShieldMaxAmount();
                        // This expression reduces to number divided by maxShield, for example 10
                        // of 40 gives 0.25. It can exceed 1; the Min on the width below caps it at
                        // the current shield width.
                        shieldPercentageAfterDamage = (curShield / maxShield) - (curShield - number) / maxShield;
                        if (shieldPercentageAfterDamage < 0)
                        {
                            shieldPercentageAfterDamage = 0;
                        }
                    }
                }
                // With no ShieldBar, curShield stays 0 and the whole amount goes to the health
                // preview.
                if (curShield > 0)
                {
                    ShieldDamagePreview.gameObject.SetActive(true);
                    number = Mathf.Max(0, number - curShield);
                    ShieldDamagePreview.sizeDelta = new Vector2(Mathf.Min(ShieldBar.sizeDelta.x,shieldPercentageAfterDamage*ShieldContainer.sizeDelta.x),2);
                }
                // Capping the damage at max health keeps the fraction at or below 1.
                float percentageDamage = (float)Mathf.Min(mCharacter.GetMaxSubStat(CharacterEnums.CharacterSubStats.HP), number)/ mCharacter.GetMaxSubStat(CharacterEnums.CharacterSubStats.HP);
                DamagePreview.sizeDelta = new Vector2(Mathf.Min(HpBar.sizeDelta.x, percentageDamage * HpContainer.sizeDelta.x), DamagePreview.sizeDelta.y);
                // The widths are equal exactly when the Min picked the bar width, meaning the
                // previewed damage reaches or exceeds the remaining health. That case plays the
                // killing-blow animation.
                if (DamagePreview.sizeDelta.x == HpBar.sizeDelta.x)
                {
                    BGAnimator.Play("KillingBlow");
                }
                else
                {
                    BGAnimator.Play("Idle");
                }
            }
        }
    }

    /// <summary>
    /// Uses a default speed of 10 and a life of 2 seconds.
    /// </summary>
    public void AddStatusText(string text, StatusEffectType type, ResistType resistType, string data)
    {
        AddStatusText(text, 10f, 2f,type,resistType,data);
    }

    public void OnDeath()
    {
        StartCoroutine(_onDeath());
    }

    /// <summary>
    /// Waits 1.5 seconds before destroying the health container, leaving the bar visible briefly
    /// after death.
    /// </summary>
    IEnumerator _onDeath()
    {
        yield return new WaitForSeconds(1.5f);
        Destroy(HpContainer.gameObject);
    }
    
    // Update is called once per frame
    public void Update()
    {
        // Until the character has a stage object, the overlay neither updates nor moves and stays
        // at its last position.
        if (mCharacter != null && mCharacter.StageObject != null && mCharacter.StageObject.GetStageObject() != null)
        {
            if (!mCharacter.IsGoodGuy && HpBar != null)
            {
                float curShield = 0;
                if (ShieldBar != null)
                {
                    curShield = mCharacter.GetDamageShieldAmount();
                    // The shield is hidden when it is depleted or when the character is dead.
                    if (curShield <= 0 || !mCharacter.IsAlive) 
                    {
                        ShieldBar.gameObject.SetActive(false);
                        ShieldContainer.gameObject.SetActive(false);
                    }
                    else
                    {
                        ShieldContainer.gameObject.SetActive(true);
                        ShieldBar.gameObject.SetActive(true);
                        float maxShield = mCharacter.GetDamageShieldMaxAmount();
                        ShieldBar.sizeDelta = new Vector2(curShield / maxShield * ShieldContainer.sizeDelta.x,
                            2);
                        
                        // The shield preview can only shrink here, down to the current shield
                        // width, as the shield drops.
                        if (ShieldDamagePreview.gameObject.activeInHierarchy)
                        {
                            ShieldDamagePreview.sizeDelta = new Vector2(Mathf.Min(ShieldBar.sizeDelta.x, ShieldDamagePreview.sizeDelta.x), 2);
                        }
                    }
                }
                // Example: 30 of 120 health gives a bar 0.25 of the container's width.
                float currentPercent = mCharacter.GetCurrentSubStat(CharacterEnums.CharacterSubStats.HP) / mCharacter.GetMaxSubStat(CharacterEnums.CharacterSubStats.HP);
                HpBar.sizeDelta = new Vector2(currentPercent * HpContainer.sizeDelta.x,HpContainer.sizeDelta.y);
                if (DamagePreview.gameObject.activeInHierarchy)
                {
                    DamagePreview.sizeDelta = new Vector2(Mathf.Min(HpBar.sizeDelta.x, DamagePreview.sizeDelta.x), DamagePreview.sizeDelta.y);
                }
            }
            transform.position =
                Utility.GetScreenPositionFromWorldPosition(this.mCharacter.StageObject.GetHeadOfCharacterWorldPos());
        }
    }

    public void AddStatusText(string text, float speed, float life, StatusEffectType type, ResistType resistType, string data)
    {
        StatusTextObject newStatus = new StatusTextObject();
        newStatus.mSpeed = speed;
        newStatus.mLife = life;
        newStatus.mText = text;
        newStatus.mType = type;
        newStatus.mDamageType = resistType;
        newStatus.mData = data;
        _ShowText(newStatus);
    }

    public void ForceAdvanceToNextStatusText()
    {
        // Acts as if the latest text was shown at time zero.
        mLastTextShown = 0;
    }

    public void _ShowText(StatusTextObject statusObj)
    {
        string textPath = "";
        // POSITIVE, NEGATIVE and NORMAL share one prefab. Damage and crit texts each use their own
        // prefab.
        switch (statusObj.mType)
        {
            case StatusEffectType.POSITIVE:
            case StatusEffectType.NEGATIVE:
            case StatusEffectType.NORMAL:
                textPath = StatusText.STATUS_TEXT_PREFAB;
                break;
            case StatusEffectType.DMG_TXT:
                textPath = StatusText.COMBAT_DMG_TEXT_PREFAB;
                break;
            case StatusEffectType.CRIT:
                textPath = StatusText.CRIT_TXT_PREFAB;
                break;
        }

        GameObject newText = Instantiate(Loader.Instance.LoadAsset(textPath), Vector3.zero, Quaternion.identity);
        
        newText.name += "_noPause";
        // worldPositionStays false places the text in Container's local space.
        newText.transform.SetParent(Container,false);

        // Some prefabs carry StatusText on their first child instead of the root. All setup below
        // then applies to that child.
        if (newText.GetComponent<StatusText>() == null)
        {
            newText = newText.transform.GetChild(0).gameObject;
        }

        string iconString = "";
        // Only TOTAL passes this test, so only TOTAL damage gets a sprite tag. The tag looks up
        // its icon name by the enum's integer value.
        if (statusObj.mDamageType != ResistType.NONE && statusObj.mDamageType == ResistType.TOTAL)
        {
            Debug.Log(statusObj.mDamageType);
            iconString = "<sprite name=\"" + Resist.LargeIconPrefab[(int)statusObj.mDamageType] + "\"/>";
        }

        // The text is set only when a child named "Text" exists; otherwise the prefab's own text
        // stays.
        if (newText.transform.Find("Text") != null)
        {
            newText.GetComponent<StatusText>().SetText(iconString + statusObj.mText);
        }

        StatusText statText = newText.GetComponent<StatusText>();
        statText.SetHealthbar(this);
        statText.mType = statusObj.mType;
        statText.mSpeed = statusObj.mSpeed;
        statText.mLife = statusObj.mLife;
        statText.meta = statusObj.mData;
        // A value of -1 means "use the text's life".
        mCurrentAnimLength = statusObj.mContinueToNextTime == -1 ? statText.mLife : statusObj.mContinueToNextTime;
        mLastTextShown = Time.time;
    }    
}
