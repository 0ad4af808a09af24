/// <summary>
/// One registration made through TioInputManager.RegisterInput: the action name, the handler it
/// calls and the screen that owns it. The owner keeps it in its Inputs list and gives it back on
/// disable.
/// </summary>
public class TioInputRegister
{
	public readonly string Action;
	public readonly TioInputManager.InputHandler Handler;
	public readonly InputHandlerBase Owner;

	public TioInputRegister(string action, TioInputManager.InputHandler handler, InputHandlerBase owner)
	{
		Action = action;
		Handler = handler;
		Owner = owner;
	}
}
