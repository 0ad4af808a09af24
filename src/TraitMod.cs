/// <summary>
/// How much a ruler trait shifts an opinion modifier's value, read from "Trait:Value".
/// </summary>
public class TraitMod
{
	public RulerTraitsEnum Trait;
	public int Value;
}
