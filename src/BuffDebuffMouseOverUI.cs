/*
 * Shows one buff or debuff in combat. SetBuffOrDebuff stores the modifier and, for buffs with a
 * resource prefab, instantiates that prefab under Rt and hides the plain icon. UpdateText writes
 * the value and the remaining rounds. Hovering fills the tooltip held by the base class in
 * mLoadedObject with the name, the description and the round count.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;
using UnityEngine.UI;

public class BuffDebuffMouseOverUI : ShowHideOnMouseOver
{
    /// <summary>
    /// Null when the stored modifier is not a BuffBase.
    /// </summary>
    public BuffBase BufforDebuffObj
    {
        get
        {
            return mTempAttribute as BuffBase;
        }
    }

    TempAttributeModBase mTempAttribute;
    public bool ShowingAllBuffs;

    [SerializeField] public Image Icon = default;
    [SerializeField] public RectTransform Rt = default;

    [SerializeField] public TextMeshProUGUI Text = default;
    [SerializeField] public TextMeshProUGUI Rounds = default;

    public void SetBuffOrDebuff(TempAttributeModBase mod)
    {
        mTempAttribute = mod;
        if (mTempAttribute is BuffBase)
        {
            BuffBase buff = mTempAttribute as BuffBase;
            if (buff.ResourcePrefab != "")
            {
                // The prefab name serves as both folder and file name: a ResourcePrefab of X loads
                // Prefabs/UI/Combat/Buffs/X/X.prefab.
                Instantiate(Loader.Instance.LoadAsset("Prefabs/UI/Combat/Buffs/" + buff.ResourcePrefab + "/" + buff.ResourcePrefab + ".prefab"), Rt);
                Icon.enabled = false;
            }
        }
    }

    public void UpdateText()
    {
        // The value is written only when it is positive and flagged for display; otherwise the
        // previous text stays.
        if (mTempAttribute.Value > 0 && mTempAttribute.ShowValue)
        {
            Text.SetText(mTempAttribute.GetValueForDisplay());
        }

        int curRound = mTempAttribute.CurrentRound;
        int remainingRounds = mTempAttribute.RoundsToLast - curRound;

        // Round counts show only from 1 to 9. RoundsToLast 5 at CurrentRound 2 shows 3, while 0 or
        // 10 and above clear the label.
        if(remainingRounds > 0 && remainingRounds < 10)
        {
            Rounds.SetText(remainingRounds.ToString());
        }
        else
        {
            Rounds.SetText("");
        }
    }

    public override void OnPointerEnter(PointerEventData eventData)
    {
        base.OnPointerEnter(eventData);

        string desc = mTempAttribute.Description;


        int curRound = mTempAttribute.CurrentRound;
        int remainingRounds = mTempAttribute.RoundsToLast - curRound;

        // This uses the same 1 to 9 window as UpdateText, with singular wording when exactly one
        // round is left.
        if (remainingRounds > 0 && remainingRounds < 10)
        {
            if(remainingRounds == 1)
            {
                desc += "\n\n" + remainingRounds + " round remaining";
            }
            else
            {
                desc += "\n\n" + remainingRounds + " rounds remaining";
            }
            
        }

        AbilityToolTipUi abilityToolTip = mLoadedObject.GetComponent<AbilityToolTipUi>();
        abilityToolTip.SetText(mTempAttribute.Name, desc);


        abilityToolTip.GetComponent<RectTransform>().anchoredPosition = new Vector3(-20, 20);
    }
}
