/// <summary>
/// The six regions a hit can land on, weighted by the injury hit chances.
/// </summary>
public enum BodyPartCategoryEnum { Head, MidSection, LeftArm, RightArm, LeftLeg, RightLeg }
