/// <summary>
/// Sets up a swordsman class that extends OutlawEnforcer and changes only its class name and
/// description.
/// </summary>
public class MercSwordsman : OutlawEnforcer
{
	public MercSwordsman()
	{
		ClassName = "MercSwordsman";
		ClassDescription = "Swordsman";
	}
}
