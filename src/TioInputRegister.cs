/// <summary>
/// Holds an action name, the handler called for it and its owning InputHandlerBase, all fixed at
/// construction.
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
