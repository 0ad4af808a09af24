/*
 * Describes one injury effect whose numeric fields default to -1, and pairs it in
 * InjuryEffectReasonObject with a body-part injury tier, which stays null until set.
 */
using UnityEngine;
using Newtonsoft.Json;

public class InjuryEffectReasonObject
{
    public InjuryEffectJsonObject InjuryEffect;
    public BodyPartInjuryTier Location = null;
}

public class InjuryEffectJsonObject
{
    public string Type;
    public string ID;
    public InjuryEffectEnum TypeEnum;
    public float Amount = -1f;
    public float SecondaryAmount = -1f;
    public float TertiaryAmount = -1f;
    public string Attribute = "";
    public int AmountInt = -1;
    public int SecondaryAmountInt = -1;
    public  int TertiaryAmountInt = -1;
}
