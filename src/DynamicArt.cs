using UnityEngine;

/// <summary>
/// Pairs a Unity sprite with a name.
/// </summary>
public class DynamicArt
{
    public Sprite Art;
    public string Name;
}
