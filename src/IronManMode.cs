/// <summary>
/// Three iron-man settings, with OFF as the zero default value.
/// </summary>
public enum IronManMode {
	OFF,
	ENABLED,
	HARDCORE
}
