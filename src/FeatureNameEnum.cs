/// <summary>
/// ExitCity is the only member and has value 0, the default.
/// </summary>
public enum FeatureNameEnum
{
	ExitCity
}
