/// <summary>
/// OutlawScout variants that change only the variant name; OutlawScout's AI gives OutlawTrapper the
/// trap skill instead of healing.
/// </summary>
public class HouseScout : OutlawScout
{
	public override string VariantOfSameTypeName
	{
		get
		{
			return "HouseScout";
		}
	}

	public HouseScout()
	{
	}
}

public class OutlawTrapper : OutlawScout
{
	public override string VariantOfSameTypeName
	{
		get
		{
			return "OutlawTrapper";
		}
	}

	public OutlawTrapper()
	{
	}
}
