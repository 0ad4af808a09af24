// Stand-in for Yarn Spinner 1's Unity layer (Yarn.Unity.DialogueUIBehaviour,
// VariableStorageBehaviour, YarnCommandAttribute): the parts the game's dialogue screen and variable
// storage derive from. Written from the game's callers.
using System;
using System.Collections;
using UnityEngine;

namespace Yarn.Unity
{
    public abstract class DialogueUIBehaviour : MonoBehaviour
    {
        public virtual IEnumerator DialogueStarted() { yield break; }
        public abstract IEnumerator RunLine(Line line);
        /// <summary>Must call optionChooser with the chosen index before it ends.</summary>
        public abstract IEnumerator RunOptions(Options optionsCollection, OptionChooser optionChooser);
        public abstract IEnumerator RunCommand(Command command);
        public virtual IEnumerator DialogueComplete() { yield break; }
    }

    public abstract class VariableStorageBehaviour : MonoBehaviour, VariableStorage
    {
        public abstract Value GetValue(string variableName);
        public abstract void SetValue(string variableName, Value value);
        public abstract void ResetToDefaults();
    }

    /// <summary>Marks a method that a &lt;&lt;command&gt;&gt; of this name runs; its parameters are strings.</summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class YarnCommandAttribute : Attribute
    {
        public string commandString { get; private set; }
        public YarnCommandAttribute(string commandString) { this.commandString = commandString; }
    }
}
