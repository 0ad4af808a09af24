/// <summary>
/// One injury chain each: the injury data lists the tiers of each chain under its name. The
/// sided locations are the region name followed by the part the hit chances name (LeftArm +
/// Elbow). TOTAL marks "no location".
/// </summary>
public enum BodyPartLocationEnum
{
    Skull, LeftEye, RightEye, LeftEar, RightEar, Nose, Jaw, Neck, Concussion,
    LeftArmElbow, LeftArmHand, LeftArmShoulder, LeftArmForearm,
    RightArmElbow, RightArmHand, RightArmShoulder, RightArmForearm,
    MidSectionRibCage, MidSectionSpine, MidSectionCollarBone, MidSectionHeart, MidSectionGroin, MidSectionSternum,
    LeftLegAnkle, LeftLegKnee, LeftLegThigh, LeftLegHamstring,
    RightLegAnkle, RightLegKnee, RightLegThigh, RightLegHamstring,
    HeadLaceration, MidSectionLaceration, LeftArmLaceration, RightArmLaceration, LeftLegLaceration, RightLegLaceration,
    HeadComplication, MidSectionComplication, LeftArmComplication, RightArmComplication, LeftLegComplication, RightLegComplication,
    TOTAL
}
