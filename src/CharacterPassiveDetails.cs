/// <summary>
/// Holds one passive type and two integer values; the constructor sets all three.
/// </summary>
public class CharacterPassiveDetails
{
  public CharacterPassiveEnum Passive;
  public int VarNum = 0;
  public int VarNum2 = 5;

  public CharacterPassiveDetails(CharacterPassiveEnum type, int varNum, int varNum2)
  {
    Passive = type;
    VarNum = varNum;
    VarNum2 = varNum2;
  }
}
