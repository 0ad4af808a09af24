using System.Collections.Generic;
using UnityEngine.InputSystem;

namespace Game.Input
{
	/// <summary>
	/// The game's input actions: one action per name, carrying the control paths bound to it. Hints
	/// look their action up here (through asset, as in a generated action wrapper) to show its key or
	/// button.
	/// </summary>
	public class TioInputActions
	{
		private readonly Dictionary<string, InputAction> mActions = new Dictionary<string, InputAction>();

		public TioInputActions(Dictionary<string, string[]> bindings)
		{
			foreach (KeyValuePair<string, string[]> kv in bindings)
			{
				InputAction action = new InputAction(kv.Key);
				foreach (string path in kv.Value)
				{
					action.AddBinding(path);
				}
				mActions[kv.Key] = action;
			}
		}

		/// <summary>
		/// The action set itself; the wrapper and its asset are one object here.
		/// </summary>
		public TioInputActions asset
		{
			get { return this; }
		}

		public InputAction FindAction(string actionName)
		{
			InputAction action;
			return mActions.TryGetValue(actionName, out action) ? action : null;
		}
	}
}
