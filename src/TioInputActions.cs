using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Game.Input
{
	/// <summary>
	/// The game's input actions as an action set: one action per name, carrying the control paths
	/// bound to it. Hints look their action up here to show its key or button.
	/// </summary>
	public class TioInputActions
	{
		public readonly InputActionAsset asset;

		public TioInputActions(Dictionary<string, string[]> bindings)
		{
			asset = ScriptableObject.CreateInstance<InputActionAsset>();
			InputActionMap map = asset.AddActionMap("Tio");
			foreach (KeyValuePair<string, string[]> kv in bindings)
			{
				InputAction action = map.AddAction(kv.Key);
				foreach (string path in kv.Value)
				{
					action.AddBinding(path);
				}
			}
		}
	}
}
