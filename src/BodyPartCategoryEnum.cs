/// <summary>
/// Six body regions: head, midsection, and each arm and leg.
/// </summary>
public enum BodyPartCategoryEnum { Head, MidSection, LeftArm, RightArm, LeftLeg, RightLeg }
