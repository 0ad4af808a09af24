// Stand-in for Yarn Spinner 1's core runner (Yarn.Dialogue, Program, Node, Line, Options, Command,
// OptionChooser, VariableStorage): holds the nodes parsed from Yarn 1 text files and runs a node,
// yielding its lines, option sets and commands in order. Written from the game's callers.
using System;
using System.Collections.Generic;

namespace Yarn
{
    public delegate void OptionChooser(int selectedOptionIndex);

    public class Line { public string text; }

    public class Options
    {
        public IList<string> options;
        public Options(IList<string> options) { this.options = options; }
    }

    public class Command { public string text; }

    public interface VariableStorage
    {
        Value GetValue(string variableName);
        void SetValue(string variableName, Value value);
    }

    public class Node
    {
        public string name;
        public List<string> tags = new List<string>();
        /// <summary>The node's "group:" header, empty when it has none.</summary>
        public string GroupName = "";
        /// <summary>False when the node's header says "enabled: false".</summary>
        public bool isEnabled = true;
        internal List<Statement> body = new List<Statement>();
    }

    public class Program
    {
        public Dictionary<string, Node> nodes = new Dictionary<string, Node>();
        public Dictionary<string, Node> AllNodes { get { return nodes; } }
    }

    public class Dialogue
    {
        public abstract class RunnerResult { }
        public class LineResult : RunnerResult { public Line line; public LineResult(string text) { line = new Line { text = text }; } }
        public class CommandResult : RunnerResult { public Command command; public CommandResult(string text) { command = new Command { text = text }; } }
        public class NodeCompleteResult : RunnerResult { public string nextNode; public NodeCompleteResult(string next) { nextNode = next; } }
        public class OptionSetResult : RunnerResult
        {
            public Options options;
            public OptionChooser setSelectedOptionDelegate;
            public OptionSetResult(IList<string> optionStrings, OptionChooser setSelectedOption)
            {
                options = new Options(optionStrings);
                setSelectedOptionDelegate = setSelectedOption;
            }
        }

        public Program program;
        public VariableStorage variableStorage;
        public Action<string> LogErrorMessage = s => Console.Error.WriteLine(s);
        private readonly HashSet<string> visited = new HashSet<string>();
        private int stopCount;

        public Dialogue(VariableStorage storage) { variableStorage = storage; }

        public void LoadString(string text, string fileName)
        {
            List<Node> parsed = YarnParser.Parse(text, fileName);
            if (program == null) program = new Program();
            // A node whose name is already loaded replaces the earlier one without any error,
            // whereas Yarn Spinner's loader throws when the same node name is loaded twice.
            foreach (Node n in parsed) program.nodes[n.name] = n;
        }

        public bool HasVisited(string nodeName) { return visited.Contains(nodeName); }

        public void Stop() { stopCount++; }

        /// <summary>
        /// Runs from the start node. Enumerating runs it: &lt;&lt;set&gt;&gt; and &lt;&lt;if&gt;&gt; are
        /// done here; lines, commands and option sets are handed out. An option set waits for its
        /// chooser to be called before the next step; if none was chosen the run ends there.
        /// </summary>
        public IEnumerable<RunnerResult> Run(string startNode)
        {
            int myRun = stopCount;
            if (program == null || !program.nodes.ContainsKey(startNode))
            {
                LogErrorMessage("Yarn: no node named " + startNode);
                yield break;
            }
            string current = startNode;
            while (current != null)
            {
                Node node = program.nodes[current];
                visited.Add(node.name);
                current = null;
                var links = new List<OptionLink>();
                var frames = new Stack<Frame>();
                frames.Push(new Frame(node.body));
                bool stopped = false;
                while (frames.Count > 0 && !stopped)
                {
                    if (myRun != stopCount) yield break;
                    Frame f = frames.Peek();
                    if (f.index >= f.block.Count) { frames.Pop(); continue; }
                    Statement s = f.block[f.index++];
                    switch (s)
                    {
                        case LineStatement l:
                            yield return new LineResult(Interpolate(l.text));
                            break;
                        case CommandStatement c:
                            yield return new CommandResult(Interpolate(c.text));
                            break;
                        case SetStatement set:
                            variableStorage.SetValue(set.variable, set.Apply(variableStorage.GetValue(set.variable) ?? Value.NULL, this));
                            break;
                        case IfStatement ifs:
                            foreach (var branch in ifs.branches)
                            {
                                if (branch.condition == null || branch.condition.Evaluate(this).AsBool)
                                {
                                    frames.Push(new Frame(branch.body));
                                    break;
                                }
                            }
                            break;
                        case OptionLink link:
                            links.Add(link);
                            break;
                        case JumpStatement j:
                            current = j.target;
                            stopped = true;
                            break;
                        case StopStatement _:
                            stopped = true;
                            break;
                        case ShortcutGroup group:
                            var shown = new List<ShortcutOption>();
                            foreach (var o in group.options)
                                if (o.condition == null || o.condition.Evaluate(this).AsBool) shown.Add(o);
                            if (shown.Count == 0) break;
                            int chosen = -1;
                            var texts = new List<string>();
                            foreach (var o in shown) texts.Add(Interpolate(o.text));
                            yield return new OptionSetResult(texts, i => chosen = i);
                            if (myRun != stopCount) yield break;
                            if (chosen < 0 || chosen >= shown.Count) yield break;
                            frames.Push(new Frame(shown[chosen].body));
                            break;
                    }
                }
                if (current == null && !stopped && links.Count > 0)
                {
                    int chosen = -1;
                    var texts = new List<string>();
                    foreach (var l in links) texts.Add(Interpolate(l.text));
                    yield return new OptionSetResult(texts, i => chosen = i);
                    if (myRun != stopCount) yield break;
                    if (chosen < 0 || chosen >= links.Count) yield break;
                    current = links[chosen].target;
                }
                yield return new NodeCompleteResult(current);
                if (current != null && !program.nodes.ContainsKey(current))
                {
                    LogErrorMessage("Yarn: node " + node.name + " goes to missing node " + current);
                    yield break;
                }
            }
        }

        internal string Interpolate(string text)
        {
            int start = text.IndexOf("{$", StringComparison.Ordinal);
            while (start >= 0)
            {
                int end = text.IndexOf('}', start);
                if (end < 0) break;
                string name = text.Substring(start + 1, end - start - 1);
                string value = (variableStorage.GetValue(name) ?? Value.NULL).AsString;
                text = text.Substring(0, start) + value + text.Substring(end + 1);
                start = text.IndexOf("{$", start + value.Length, StringComparison.Ordinal);
            }
            return text;
        }

        private class Frame
        {
            public readonly List<Statement> block;
            public int index;
            public Frame(List<Statement> block) { this.block = block; }
        }
    }
}
