using UnityEngine;

/// <summary>
/// Links a hex tile to the animation that marks it for an incoming attack.
/// </summary>
public class HexTileAttackWarning
{
  public MyHexagon Hex;
  public GameObject Animation;
}
