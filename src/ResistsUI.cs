/*
 * Holds Text references for damage-type and status resist values; UpdateTextfields looks up the
 * party's currently active character.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResistsUI : MonoBehaviour
{
    public Text mStrikingValue;
    public Text mPiercingValue;
    public Text mHolyValue;
    public Text mDarkValue;
    public Text mNatureValue;

    public Text mLightningValue;
    public Text mFireValue;
    public Text mFrostValue;
    public Text mForceValue;
    public Text mBleedValue;
    public Text mPoisonValue;
    public Text mCharmValue;

    public Text mStunValue;
    public Text mSleepValue;
    public Text mFreezeValue;
    public Text mBurnValue;

    public Text mSilenceValue;
    public Text mBlindValue;
    public Text mRestrainValue;
    public Text mFearValue;


    public void UpdateTextfields()
    {
        BaseClass player = PartyManager.Instance.GetCurrentlyActiveCharacter();
    }
    


}
