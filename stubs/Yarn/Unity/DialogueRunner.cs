// Stand-in for Yarn Spinner 1's DialogueRunner: loads the dialogue files that the data folder ships
//   <StreamingAssets>/Data/Dialogue/**/*.yarn (and *.yarn.txt), Yarn 1 text, see Yarn/YarnParser.cs
// and runs a node: lines and option sets go to the DialogueUIBehaviour on the same object, commands
// go to [YarnCommand] methods, variables to the VariableStorageBehaviour on the same object.
// A command "<<Name Target a b>>" runs Name(a, b) on the object named Target when that object has
// it, else "<<Name a b>>" runs Name(a, b) on this object's components; the overload is picked by the
// number of arguments. Quoted arguments stay one argument, quotes included. Written from the game's
// callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace Yarn.Unity
{
    /// <summary>
    /// Yarn Spinner's DialogueRunner takes its scripts, variable storage and dialogue UI from
    /// fields set in the inspector. This stub instead reads script text from the streaming assets
    /// folder the first time dialogue is used. It looks up the UI and the storage with GetComponent
    /// each time they are needed.
    /// </summary>
    public class DialogueRunner : MonoBehaviour
    {
        private Dialogue mDialogue;

        public Dialogue dialogue
        {
            get
            {
                if (mDialogue == null)
                {
                    mDialogue = new Dialogue(new StorageOnObject(this));
                    mDialogue.LogErrorMessage = s => Debug.LogError(s);
                    LoadDialogueFiles(mDialogue);
                }
                return mDialogue;
            }
        }

        public static string DialogueFolder { get { return Path.Combine(Application.streamingAssetsPath, "Data", "Dialogue"); } }

        private static void LoadDialogueFiles(Dialogue d)
        {
            if (Directory.Exists(DialogueFolder))
            {
                var files = new List<string>(Directory.GetFiles(DialogueFolder, "*.yarn", SearchOption.AllDirectories));
                files.AddRange(Directory.GetFiles(DialogueFolder, "*.yarn.txt", SearchOption.AllDirectories));
                files.Sort(StringComparer.Ordinal);
                foreach (string f in files)
                {
                    try { d.LoadString(File.ReadAllText(f), Path.GetFileName(f)); }
                    catch (YarnParseException e) { Debug.LogError("Yarn file not loaded: " + e.Message); }
                }
            }
            if (d.program == null) d.program = new Program();
        }

        public void StartDialogue(string startNode)
        {
            StartCoroutine(RunDialogue(startNode));
        }

        public void Stop()
        {
            dialogue.Stop();
        }

        private DialogueUIBehaviour UI { get { return GetComponent<DialogueUIBehaviour>(); } }

        private IEnumerator RunDialogue(string startNode)
        {
            DialogueUIBehaviour ui = UI;
            yield return ui.DialogueStarted();
            foreach (Dialogue.RunnerResult step in dialogue.Run(startNode))
            {
                if (step is Dialogue.LineResult line)
                {
                    yield return ui.RunLine(line.line);
                }
                else if (step is Dialogue.OptionSetResult options)
                {
                    yield return ui.RunOptions(options.options, options.setSelectedOptionDelegate);
                }
                else if (step is Dialogue.CommandResult command)
                {
                    IEnumerator wait;
                    if (DispatchCommand(command.command.text, out wait))
                    {
                        if (wait != null) yield return wait;
                    }
                    else
                    {
                        yield return ui.RunCommand(command.command);
                    }
                }
            }
            yield return ui.DialogueComplete();
        }

        /// <summary>Splits a command at spaces; a "quoted part" stays one word, quotes kept.</summary>
        public static List<string> SplitCommand(string text)
        {
            var words = new List<string>();
            var sb = new StringBuilder();
            bool quoted = false;
            foreach (char c in text)
            {
                if (c == '"') quoted = !quoted;
                if (char.IsWhiteSpace(c) && !quoted)
                {
                    if (sb.Length > 0) { words.Add(sb.ToString()); sb.Clear(); }
                    continue;
                }
                sb.Append(c);
            }
            if (sb.Length > 0) words.Add(sb.ToString());
            return words;
        }

        public bool DispatchCommand(string text, out IEnumerator wait)
        {
            wait = null;
            List<string> words = SplitCommand(text);
            if (words.Count == 0) return false;
            string name = words[0];
            if (words.Count >= 2)
            {
                GameObject target = GameObject.Find(words[1]);
                if (target != null && TryRun(target, name, words.GetRange(2, words.Count - 2), out wait)) return true;
            }
            if (TryRun(gameObject, name, words.GetRange(1, words.Count - 1), out wait)) return true;
            if (name == "wait" && words.Count == 2)
            {
                float seconds;
                if (float.TryParse(words[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds))
                {
                    wait = WaitFor(seconds);
                    return true;
                }
            }
            return false;
        }

        private static IEnumerator WaitFor(float seconds) { yield return new WaitForSeconds(seconds); }

        private static bool TryRun(GameObject target, string name, List<string> args, out IEnumerator wait)
        {
            wait = null;
            foreach (MonoBehaviour mb in target.GetComponents<MonoBehaviour>())
            {
                MethodInfo m = FindCommand(mb.GetType(), name, args.Count);
                if (m == null) continue;
                object[] callArgs = m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType == typeof(string[])
                    ? new object[] { args.ToArray() }
                    : args.ToArray();
                object result;
                try { result = m.Invoke(mb, callArgs); }
                catch (TargetInvocationException e) { ExceptionDispatchRethrow(e.InnerException); throw; }
                wait = result as IEnumerator;
                return true;
            }
            return false;
        }

        private static void ExceptionDispatchRethrow(Exception e)
        {
            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e).Throw();
        }

        private static readonly Dictionary<Type, List<(string name, MethodInfo method)>> Commands = new Dictionary<Type, List<(string, MethodInfo)>>();

        private static MethodInfo FindCommand(Type type, string name, int argCount)
        {
            List<(string name, MethodInfo method)> list;
            if (!Commands.TryGetValue(type, out list))
            {
                list = new List<(string, MethodInfo)>();
                foreach (MethodInfo m in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    foreach (YarnCommandAttribute a in m.GetCustomAttributes(typeof(YarnCommandAttribute), true))
                        list.Add((a.commandString, m));
                Commands[type] = list;
            }
            MethodInfo arrayForm = null;
            foreach (var c in list)
            {
                if (c.name != name) continue;
                ParameterInfo[] ps = c.method.GetParameters();
                if (ps.Length == 1 && ps[0].ParameterType == typeof(string[])) { arrayForm = c.method; continue; }
                if (ps.Length == argCount && Array.TrueForAll(ps, p => p.ParameterType == typeof(string))) return c.method;
            }
            return arrayForm;
        }

        private class StorageOnObject : VariableStorage
        {
            private readonly DialogueRunner runner;
            public StorageOnObject(DialogueRunner runner) { this.runner = runner; }
            private VariableStorageBehaviour Storage
            {
                get
                {
                    var s = runner.GetComponent<VariableStorageBehaviour>();
                    if (s == null) throw new InvalidOperationException("DialogueRunner needs a VariableStorageBehaviour on " + runner.name);
                    return s;
                }
            }
            public Value GetValue(string variableName) { return Storage.GetValue(variableName); }
            public void SetValue(string variableName, Value value) { Storage.SetValue(variableName, value); }
        }
    }
}
