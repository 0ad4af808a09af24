/// <summary>
/// States of a path computation, with NotCalculated as the zero default.
/// </summary>
public enum PathCompleteState {
	NotCalculated,
	Error,
	Complete,
	Partial
}
