/// <summary>
/// RisenGhoul variant that turns the empower buff on after initialising, always passing isCodex as
/// false to the base.
/// </summary>
public class Rageling : RisenGhoul
{
    public override string VariantOfSameTypeName => "Rageling";

    public override void Init(bool isLoadedFromFile, string firstName = "", string lastName = "", int age = -1, bool isCodex = false)
    {
        base.Init(isLoadedFromFile, firstName, lastName, age, isCodex: false);
        AllowEmpowerBuff = true;
    }

    public Rageling()
    {
    }
}
