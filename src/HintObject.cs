/// <summary>
/// One entry of a screen's input hint list: the input action and the text shown beside it.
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
