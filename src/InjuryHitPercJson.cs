/// <summary>
/// Holds one float per body location, from broad regions such as Head and MidSection down to parts
/// such as Skull or Knee, plus three values named for damage share, strong-hit chance and
/// laceration chance; it has no behaviour, so whatever reads it decides what the numbers mean.
/// </summary>
public class InjuryHitPercJson
{
    public float Head;
    public float LeftArm;
    public float RightArm;
    public float MidSection;
    public float LeftLeg;
    public float RightLeg;
    public float Skull;
    public float LeftEye;
    public float RightEye;
    public float LeftEar;
    public float RightEar;
    public float Nose;
    public float Jaw;
    public float Neck;
    public float Concussion;
    public float Elbow;
    public float Hand;
    public float Shoulder;
    public float Forearm;
    public float RibCage;
    public float Spine;
    public float CollarBone;
    public float Heart;
    public float Groin;
    public float Sternum;
    public float Ankle;
    public float Knee;
    public float Thigh;
    public float Hamstring;
    public float DamageIntakeToCauseInjuryPerc;
    public float ChanceToGetInjuryFromStrongHit;
    public float LacerationChance;
}
