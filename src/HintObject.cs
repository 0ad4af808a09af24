/// <summary>
/// Pairs an input name with the hint text shown for it.
/// </summary>
public class HintObject
{
	public string Input;
	public string Text;

	public HintObject(string input, string text)
	{
		Input = input;
		Text = text;
	}
}
