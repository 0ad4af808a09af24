// Stand-in for Yarn Spinner 1's compiler: reads the plain Yarn 1 text format into nodes.
// Accepted format (one or more nodes a file):
//   title: NodeName            header lines "key: value" (title, tags: space/comma separated,
//   tags: Quest Bounty          group: the node's group name, enabled: false to disable a
//                               node; other keys are left out)
//   ---
//   A line of text, {$var} is replaced by the variable's text
//   <<set $var to 3>>          also "=", "+=", "-=", "*=", "/="
//   <<if $a == "x" and not $b>> ... <<elseif $c > 2>> ... <<else>> ... <<endif>>
//   <<AnyCommand arg1 "arg 2">> handed to the runner (dispatched to [YarnCommand] methods)
//   <<stop>>
//   [[Option text|OtherNode]]  offered when the node's end is reached; [[OtherNode]] jumps at once
//   -> Shortcut option <<if $cond>>
//       indented lines run when it is chosen
//   // comment line
//   ===
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Yarn
{
    /// <summary>
    /// Yarn Spinner's compiler turns nodes into a program of instructions for its virtual machine.
    /// This stub keeps each node body as the tree of statements below, and reads only the
    /// constructs listed at the top of the file.
    /// </summary>
    internal abstract class Statement { }
    internal class LineStatement : Statement { public string text; }
    internal class CommandStatement : Statement { public string text; }
    internal class StopStatement : Statement { }
    internal class JumpStatement : Statement { public string target; }
    internal class OptionLink : Statement { public string text, target; }
    internal class IfStatement : Statement { public List<(Expression condition, List<Statement> body)> branches = new List<(Expression, List<Statement>)>(); }
    internal class ShortcutOption { public string text; public Expression condition; public List<Statement> body; }
    internal class ShortcutGroup : Statement { public List<ShortcutOption> options = new List<ShortcutOption>(); }
    internal class SetStatement : Statement
    {
        public string variable, op;
        public Expression value;
        public Value Apply(Value old, Dialogue d)
        {
            Value v = value.Evaluate(d);
            switch (op)
            {
                case "+=": return Expression.Binary("+", old, v);
                case "-=": return Expression.Binary("-", old, v);
                case "*=": return Expression.Binary("*", old, v);
                case "/=": return Expression.Binary("/", old, v);
                default: return v;
            }
        }
    }

    public class YarnParseException : Exception
    {
        public YarnParseException(string message) : base(message) { }
    }

    internal static class YarnParser
    {
        private struct SrcLine { public int number, indent; public string text; }

        public static List<Node> Parse(string text, string fileName)
        {
            var nodes = new List<Node>();
            string[] raw = text.Replace("\r\n", "\n").Replace('\r', '\n').Split('\n');
            int i = 0;
            while (i < raw.Length)
            {
                var node = new Node();
                bool any = false;
                for (; i < raw.Length; i++)
                {
                    string h = raw[i].Trim();
                    if (h.Length == 0) continue;
                    if (h.StartsWith("---", StringComparison.Ordinal)) { i++; break; }
                    any = true;
                    int colon = h.IndexOf(':');
                    if (colon < 0) throw Error(fileName, i, "header line without ':' before ---");
                    string key = h.Substring(0, colon).Trim().ToLowerInvariant();
                    string val = h.Substring(colon + 1).Trim();
                    if (key == "title") node.name = val;
                    else if (key == "tags")
                    {
                        foreach (string t in val.Split(new[] { ' ', ',', '\t' }, StringSplitOptions.RemoveEmptyEntries)) node.tags.Add(t);
                    }
                    else if (key == "group") node.GroupName = val;
                    else if (key == "enabled") node.isEnabled = !val.Equals("false", StringComparison.OrdinalIgnoreCase);
                }
                if (!any) break;
                if (string.IsNullOrEmpty(node.name)) throw Error(fileName, i, "node without title");
                var body = new List<SrcLine>();
                for (; i < raw.Length; i++)
                {
                    if (raw[i].Trim().StartsWith("===", StringComparison.Ordinal)) { i++; break; }
                    string line = raw[i].Replace("\t", "    ");
                    string trimmed = line.Trim();
                    if (trimmed.Length == 0 || trimmed.StartsWith("//", StringComparison.Ordinal)) continue;
                    body.Add(new SrcLine { number = i + 1, indent = line.Length - line.TrimStart().Length, text = trimmed });
                }
                int pos = 0;
                string stopAt;
                node.body = ParseBlock(body, ref pos, -1, fileName, out stopAt);
                if (stopAt != null) throw Error(fileName, body[pos - 1].number - 1, "<<" + stopAt + ">> without <<if>>");
                nodes.Add(node);
            }
            return nodes;
        }

        private static YarnParseException Error(string file, int index, string msg)
        {
            return new YarnParseException(file + ":" + (index + 1) + ": " + msg);
        }

        private static readonly Regex CommandRx = new Regex(@"<<(.*?)>>");
        private static readonly Regex LinkRx = new Regex(@"\[\[(.*?)\]\]");

        private static List<Statement> ParseBlock(List<SrcLine> lines, ref int pos, int parentIndent, string file, out string stopAt)
        {
            var block = new List<Statement>();
            stopAt = null;
            while (pos < lines.Count)
            {
                SrcLine l = lines[pos];
                if (l.indent <= parentIndent) return block;
                string t = l.text;
                if (t.StartsWith("->", StringComparison.Ordinal))
                {
                    var group = new ShortcutGroup();
                    int groupIndent = l.indent;
                    while (pos < lines.Count && lines[pos].indent == groupIndent && lines[pos].text.StartsWith("->", StringComparison.Ordinal))
                    {
                        var opt = new ShortcutOption();
                        string ot = lines[pos].text.Substring(2).Trim();
                        Match cond = Regex.Match(ot, @"<<\s*if\s+(.*?)>>\s*$");
                        if (cond.Success)
                        {
                            opt.condition = ExpressionParser.Parse(cond.Groups[1].Value, file, lines[pos].number);
                            ot = ot.Substring(0, cond.Index).Trim();
                        }
                        opt.text = ot;
                        pos++;
                        string inner;
                        opt.body = ParseBlock(lines, ref pos, groupIndent, file, out inner);
                        if (inner != null) throw new YarnParseException(file + ":" + lines[pos - 1].number + ": <<" + inner + ">> inside a shortcut option without <<if>>");
                        group.options.Add(opt);
                    }
                    block.Add(group);
                    continue;
                }
                if (t.StartsWith("<<", StringComparison.Ordinal))
                {
                    Match m = CommandRx.Match(t);
                    string inside = m.Success ? m.Groups[1].Value.Trim() : t.Substring(2).Trim();
                    string word = inside.Split(' ')[0].ToLowerInvariant();
                    if (word == "elseif" || word == "else" || word == "endif")
                    {
                        stopAt = word == "else" && inside.Length > 4 && inside.Substring(4).TrimStart().StartsWith("if ", StringComparison.Ordinal) ? "elseif" : word;
                        pos++;
                        if (stopAt == "elseif")
                        {
                            string rest = word == "elseif" ? inside.Substring(6) : inside.Substring(4).TrimStart().Substring(2);
                            pendingCondition = ExpressionParser.Parse(rest, file, l.number);
                        }
                        return block;
                    }
                    if (word == "if")
                    {
                        pos++;
                        var ifs = new IfStatement();
                        Expression cond = ExpressionParser.Parse(inside.Substring(2), file, l.number);
                        while (true)
                        {
                            string end;
                            List<Statement> body = ParseBlock(lines, ref pos, -1, file, out end);
                            ifs.branches.Add((cond, body));
                            if (end == null) throw new YarnParseException(file + ":" + l.number + ": <<if>> without <<endif>>");
                            if (end == "endif") break;
                            cond = end == "elseif" ? pendingCondition : null;
                        }
                        block.Add(ifs);
                        continue;
                    }
                    // One or more commands on the line, text after them is a line of its own.
                    int at = 0;
                    Match c = CommandRx.Match(t);
                    while (c.Success && c.Index == at)
                    {
                        block.Add(MakeCommand(c.Groups[1].Value.Trim(), file, l.number));
                        at = c.Index + c.Length;
                        while (at < t.Length && t[at] == ' ') at++;
                        c = c.NextMatch();
                    }
                    if (at == 0) throw new YarnParseException(file + ":" + l.number + ": unclosed <<");
                    if (at < t.Length) block.Add(new LineStatement { text = t.Substring(at) });
                    pos++;
                    continue;
                }
                if (t.StartsWith("[[", StringComparison.Ordinal))
                {
                    foreach (Match lm in LinkRx.Matches(t))
                    {
                        string inner = lm.Groups[1].Value;
                        int bar = inner.LastIndexOf('|');
                        if (bar < 0) block.Add(new JumpStatement { target = inner.Trim() });
                        else block.Add(new OptionLink { text = inner.Substring(0, bar).Trim(), target = inner.Substring(bar + 1).Trim() });
                    }
                    pos++;
                    continue;
                }
                block.Add(new LineStatement { text = t });
                pos++;
            }
            return block;
        }

        [ThreadStatic] private static Expression pendingCondition;

        private static Statement MakeCommand(string inside, string file, int line)
        {
            string lower = inside.ToLowerInvariant();
            if (lower == "stop") return new StopStatement();
            if (lower.StartsWith("set ", StringComparison.Ordinal))
            {
                Match m = Regex.Match(inside.Substring(4).Trim(), @"^(\$[A-Za-z0-9_.]+)\s*(to\b|\+=|-=|\*=|/=|=)\s*(.*)$");
                if (!m.Success) throw new YarnParseException(file + ":" + line + ": bad <<set>>: " + inside);
                string op = m.Groups[2].Value == "to" ? "=" : m.Groups[2].Value;
                return new SetStatement { variable = m.Groups[1].Value, op = op, value = ExpressionParser.Parse(m.Groups[3].Value, file, line) };
            }
            return new CommandStatement { text = inside };
        }
    }
}
