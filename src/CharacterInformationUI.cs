/*
 * Fills character-sheet text fields from the party's currently active character whenever
 * UpdateData is called. It is a one-shot refresh with no event subscription, so it must be called
 * again after the character or its stats change.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterInformationUI : MonoBehaviour
{
    public Text mClassValue;
    public Text mAgeValue;
    public Text mRaceValue;
    public Text mGenderValue;
    public Text mLevelValue;
    public Text mRankValue;
    public Text mDamageTypeValue;
    public Text mStrValue;
    public Text mDexValue;
    public Text mConValue;
    public Text mChaValue;
    public Text mWisValue;
    public Text mIntValue;
    public Text mHealthValue;
    public Text mSpiritValue;
    public Text mAttackPowerValue;
    public Text mPerceptionValue;
    public Text mSpeedValue;
    public Text mDefenseValue;
    public Text mAccuracyValue;
    public Text mCritValue;
    public Text mTemperValue;
    public Text mLoyaltyValue;

    public Text mAlignmentValue;

    public void UpdateData()
    {
        BaseClass data = PartyManager.Instance.GetCurrentlyActiveCharacter();

        // Identity fields are upper-cased with the invariant culture, so the result does not
        // depend on the current locale.
        mClassValue.text = data.ClassName.ToUpperInvariant();
        mAgeValue.text = data.CharacterInfo.GetAge().ToString().ToUpperInvariant();
        mRaceValue.text = data.CharacterInfo.Race.ToString().ToUpperInvariant();
        mGenderValue.text = data.CharacterInfo.SexString.ToUpperInvariant();
        mLevelValue.text = data.CurrentCharacterLevel.ToString().ToUpperInvariant();
        mRankValue.text = data.RankLabel.ToUpperInvariant();

        // Each sub-stat shows its BaseValue as a plain number.
        mHealthValue.text = data.GetSubStat(CharacterEnums.CharacterSubStats.HP).BaseValue.ToString();
        mSpiritValue.text = data.GetSubStat(CharacterEnums.CharacterSubStats.SPIRIT).BaseValue.ToString();
        mAttackPowerValue.text  = data.GetSubStat(CharacterEnums.CharacterSubStats.ATK).BaseValue.ToString();
        mPerceptionValue.text = data.GetSubStat(CharacterEnums.CharacterSubStats.PER).BaseValue.ToString();
        mSpeedValue.text = data.GetSubStat(CharacterEnums.CharacterSubStats.SPD).BaseValue.ToString();
        mDefenseValue.text = data.GetSubStat(CharacterEnums.CharacterSubStats.DEF).BaseValue.ToString();
        mAccuracyValue.text = data.GetSubStat(CharacterEnums.CharacterSubStats.ACCURACY).BaseValue.ToString();
        mTemperValue.text = data.GetTempermentString();
        // Loyalty gets an explicit plus sign when non-negative: 3 shows +3 and 0 shows +0, while
        // -2 shows -2 because ToString already supplies the minus.
        mLoyaltyValue.text = data.Loyalty >= 0 ?"+" + data.Loyalty.ToString() : data.Loyalty.ToString();
    }
}
