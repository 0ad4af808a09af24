// Stand-in for Yarn Spinner 1's expression evaluation: the conditions and values of <<if>> and
// <<set>>. Literals: numbers, "strings", true, false, null; $variables; visited("Node").
// Operators (loosest first): or || xor ^, and &&, == != is eq neq, < > <= >= lt gt lte gte,
// + -, * / %, unary - ! not, parentheses.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Yarn
{
    internal abstract class Expression
    {
        public abstract Value Evaluate(Dialogue d);

        public static Value Binary(string op, Value a, Value b)
        {
            switch (op)
            {
                case "or": return new Value(a.AsBool || b.AsBool);
                case "and": return new Value(a.AsBool && b.AsBool);
                case "xor": return new Value(a.AsBool ^ b.AsBool);
                case "==": return new Value(a.LooseEquals(b));
                case "!=": return new Value(!a.LooseEquals(b));
                case "<": return new Value(a.AsNumber < b.AsNumber);
                case ">": return new Value(a.AsNumber > b.AsNumber);
                case "<=": return new Value(a.AsNumber <= b.AsNumber);
                case ">=": return new Value(a.AsNumber >= b.AsNumber);
                case "+":
                    if (a.type == Value.Type.String || b.type == Value.Type.String) return new Value(a.AsString + b.AsString);
                    return new Value(a.AsNumber + b.AsNumber);
                case "-": return new Value(a.AsNumber - b.AsNumber);
                case "*": return new Value(a.AsNumber * b.AsNumber);
                case "/": return new Value(a.AsNumber / b.AsNumber);
                case "%": return new Value(a.AsNumber % b.AsNumber);
            }
            throw new InvalidOperationException("Yarn: unknown operator " + op);
        }
    }

    internal class Literal : Expression
    {
        private readonly Value v;
        public Literal(Value v) { this.v = v; }
        public override Value Evaluate(Dialogue d) { return v; }
    }

    internal class VariableRef : Expression
    {
        private readonly string name;
        public VariableRef(string name) { this.name = name; }
        public override Value Evaluate(Dialogue d) { return d.variableStorage.GetValue(name) ?? Value.NULL; }
    }

    internal class BinaryOp : Expression
    {
        private readonly string op; private readonly Expression a, b;
        public BinaryOp(string op, Expression a, Expression b) { this.op = op; this.a = a; this.b = b; }
        public override Value Evaluate(Dialogue d)
        {
            Value left = a.Evaluate(d);
            // When the left operand of and/or already decides the result, the right operand is
            // never evaluated, so even an unknown function there that would throw is skipped. Yarn
            // Spinner 1 evaluates both operands before calling the operator.
            if (op == "and" && !left.AsBool) return new Value(false);
            if (op == "or" && left.AsBool) return new Value(true);
            return Binary(op, left, b.Evaluate(d));
        }
    }

    internal class UnaryOp : Expression
    {
        private readonly string op; private readonly Expression a;
        public UnaryOp(string op, Expression a) { this.op = op; this.a = a; }
        public override Value Evaluate(Dialogue d)
        {
            Value v = a.Evaluate(d);
            return op == "-" ? new Value(-v.AsNumber) : new Value(!v.AsBool);
        }
    }

    internal class FunctionCall : Expression
    {
        private readonly string name; private readonly List<Expression> args;
        public FunctionCall(string name, List<Expression> args) { this.name = name; this.args = args; }
        public override Value Evaluate(Dialogue d)
        {
            if (name == "visited" && args.Count == 1) return new Value(d.HasVisited(args[0].Evaluate(d).AsString));
            throw new InvalidOperationException("Yarn: unknown function " + name + "/" + args.Count);
        }
    }

    internal class ExpressionParser
    {
        private static readonly Dictionary<string, string> WordOps = new Dictionary<string, string>
        {
            { "is", "==" }, { "eq", "==" }, { "neq", "!=" }, { "lt", "<" }, { "gt", ">" }, { "lte", "<=" }, { "gte", ">=" },
            { "and", "and" }, { "or", "or" }, { "xor", "xor" }, { "not", "not" },
        };
        private static readonly Dictionary<string, string> SymOps = new Dictionary<string, string>
        {
            { "||", "or" }, { "&&", "and" }, { "^", "xor" }, { "!", "not" },
        };

        private readonly List<string> tokens = new List<string>();
        private int pos;
        private readonly string where;

        private ExpressionParser(string text, string where)
        {
            this.where = where;
            int i = 0;
            while (i < text.Length)
            {
                char c = text[i];
                if (char.IsWhiteSpace(c)) { i++; continue; }
                if (c == '"')
                {
                    var sb = new StringBuilder("\"");
                    i++;
                    while (i < text.Length && text[i] != '"')
                    {
                        if (text[i] == '\\' && i + 1 < text.Length) i++;
                        sb.Append(text[i++]);
                    }
                    if (i >= text.Length) throw new YarnParseException(where + ": unclosed string in " + text);
                    i++;
                    tokens.Add(sb.ToString());
                    continue;
                }
                if (char.IsDigit(c) || (c == '.' && i + 1 < text.Length && char.IsDigit(text[i + 1])))
                {
                    int s = i;
                    while (i < text.Length && (char.IsDigit(text[i]) || text[i] == '.')) i++;
                    tokens.Add(text.Substring(s, i - s));
                    continue;
                }
                if (char.IsLetter(c) || c == '_' || c == '$')
                {
                    int s = i;
                    i++;
                    while (i < text.Length && (char.IsLetterOrDigit(text[i]) || text[i] == '_' || text[i] == '.')) i++;
                    tokens.Add(text.Substring(s, i - s));
                    continue;
                }
                string two = i + 1 < text.Length ? text.Substring(i, 2) : null;
                if (two == "==" || two == "!=" || two == "<=" || two == ">=" || two == "&&" || two == "||") { tokens.Add(two); i += 2; continue; }
                if ("+-*/%<>()!^,=".IndexOf(c) >= 0) { tokens.Add(c == '=' ? "==" : c.ToString()); i++; continue; }
                throw new YarnParseException(where + ": unexpected '" + c + "' in " + text);
            }
        }

        public static Expression Parse(string text, string file, int line)
        {
            var p = new ExpressionParser(text.Trim(), file + ":" + line);
            Expression e = p.ParseLevel(0);
            if (p.pos != p.tokens.Count) throw new YarnParseException(p.where + ": unexpected '" + p.tokens[p.pos] + "' in " + text);
            return e;
        }

        /// <summary>
        /// Here "and" binds tighter than "or" and "xor", so "a or b and c" groups as "a or (b and
        /// c)". Yarn Spinner 1's grammar puts and, or and xor on a single left-to-right level,
        /// where the same text groups as "(a or b) and c".
        /// </summary>
        private static readonly string[][] Levels =
        {
            new[] { "or", "xor" }, new[] { "and" }, new[] { "==", "!=" }, new[] { "<", ">", "<=", ">=" }, new[] { "+", "-" }, new[] { "*", "/", "%" },
        };

        private string PeekOp()
        {
            if (pos >= tokens.Count) return null;
            string t = tokens[pos];
            string op;
            if (WordOps.TryGetValue(t, out op) || SymOps.TryGetValue(t, out op)) return op;
            return t;
        }

        private Expression ParseLevel(int level)
        {
            if (level == Levels.Length) return ParseUnary();
            Expression left = ParseLevel(level + 1);
            while (true)
            {
                string op = PeekOp();
                if (op == null || Array.IndexOf(Levels[level], op) < 0) return left;
                pos++;
                left = new BinaryOp(op, left, ParseLevel(level + 1));
            }
        }

        private Expression ParseUnary()
        {
            string op = PeekOp();
            if (op == "-" || op == "not") { pos++; return new UnaryOp(op, ParseUnary()); }
            return ParsePrimary();
        }

        private Expression ParsePrimary()
        {
            if (pos >= tokens.Count) throw new YarnParseException(where + ": expression ends too soon");
            string t = tokens[pos++];
            if (t == "(")
            {
                Expression e = ParseLevel(0);
                Expect(")");
                return e;
            }
            if (t[0] == '"') return new Literal(new Value(t.Substring(1)));
            if (t[0] == '$') return new VariableRef(t);
            if (char.IsDigit(t[0]) || t[0] == '.') return new Literal(new Value(float.Parse(t, CultureInfo.InvariantCulture)));
            switch (t.ToLowerInvariant())
            {
                case "true": return new Literal(new Value(true));
                case "false": return new Literal(new Value(false));
                case "null": return new Literal(Value.NULL);
            }
            if (pos < tokens.Count && tokens[pos] == "(")
            {
                pos++;
                var args = new List<Expression>();
                if (tokens[pos] != ")")
                {
                    args.Add(ParseLevel(0));
                    while (tokens[pos] == ",") { pos++; args.Add(ParseLevel(0)); }
                }
                Expect(")");
                return new FunctionCall(t, args);
            }
            throw new YarnParseException(where + ": unexpected '" + t + "'");
        }

        private void Expect(string t)
        {
            if (pos >= tokens.Count || tokens[pos] != t) throw new YarnParseException(where + ": expected '" + t + "'");
            pos++;
        }
    }
}
