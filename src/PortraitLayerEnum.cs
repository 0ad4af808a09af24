/// <summary>
/// Portrait layers. Count equals 11, the number of layers before it.
/// </summary>
public enum PortraitLayerEnum { 
    Backgrounds,
    Face,
    Aging,
    Eyes,
    Eyebrows,
    Scars,
    Tattoos,
    Hair,
    Apparel,
    FacialHair,
    ApparelTop,
    Count
}
