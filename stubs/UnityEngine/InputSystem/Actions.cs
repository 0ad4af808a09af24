// Stand-in for the game engine's input package (UnityEngine.InputSystem): an input action with the control paths
// bound to it ("<Keyboard>/space", "<Mouse>/leftButton"), and a binding's display text.
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
	public struct InputBinding
	{
		[Flags] public enum DisplayStringOptions { DontIncludeInteractions = 4 }
		public string path { get; set; }
		public string action { get; set; }
		public string effectivePath => path;
		public InputBinding(string path, string action) : this() { this.path = path; this.action = action; }
		/// <summary>The control's name from the path, first letter upper case ("&lt;Keyboard&gt;/space" gives "Space").</summary>
		public string ToDisplayString(DisplayStringOptions options = 0)
		{
			var p = effectivePath ?? "";
			var n = p.Substring(p.LastIndexOf('/') + 1);
			return n.Length == 0 ? "" : char.ToUpperInvariant(n[0]) + n.Substring(1);
		}

		public override string ToString() => effectivePath;
	}

	public sealed class InputAction
	{
		readonly List<InputBinding> bindingList = new List<InputBinding>();
		public string name { get; }
		public IReadOnlyList<InputBinding> bindings => bindingList;
		public InputAction(string name) { this.name = name; }
		public void AddBinding(string path) => bindingList.Add(new InputBinding(path, name));
		public override string ToString() => name;
	}
}
