/// <summary>
/// OutlawBackstabber variant that changes only the reported variant name.
/// </summary>
public class OutlawThug : OutlawBackstabber
{
    public override string VariantOfSameTypeName => "OutlawThug";

    public OutlawThug()
    {
    }
}
