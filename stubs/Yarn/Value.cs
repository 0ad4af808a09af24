// Stand-in for Yarn Spinner 1 (Yarn.Value): a dialogue variable's value, a number, string, bool or
// null, read back in any of the three forms the game asks for. Written from the game's callers.
using System;
using System.Globalization;

namespace Yarn
{
    public class Value
    {
        public enum Type { Number, String, Bool, Null }

        internal static readonly Value NULL = new Value(null);

        public Type type { get; private set; }
        private readonly float number;
        private readonly string text;
        private readonly bool flag;

        public Value(object value)
        {
            switch (value)
            {
                case null: type = Type.Null; break;
                case Value v: type = v.type; number = v.number; text = v.text; flag = v.flag; break;
                case string s: type = Type.String; text = s; break;
                case bool b: type = Type.Bool; flag = b; break;
                case IConvertible c when !(value is char):
                    type = Type.Number; number = Convert.ToSingle(c, CultureInfo.InvariantCulture); break;
                default: type = Type.String; text = value.ToString(); break;
            }
        }

        public float AsNumber
        {
            get
            {
                switch (type)
                {
                    case Type.Number: return number;
                    case Type.Bool: return flag ? 1f : 0f;
                    case Type.String:
                        float f;
                        return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : 0f;
                    default: return 0f;
                }
            }
        }

        /// <summary>Strings "true"/"false" (any case) read as those bools; other strings are true when not empty.</summary>
        public bool AsBool
        {
            get
            {
                switch (type)
                {
                    case Type.Bool: return flag;
                    case Type.Number: return !float.IsNaN(number) && number != 0f;
                    case Type.String:
                        // This "false" check belongs to the stub. In Yarn Spinner, a string reads
                        // as true whenever it is not empty, "false" included.
                        if (string.Equals(text, "false", StringComparison.OrdinalIgnoreCase)) return false;
                        return !string.IsNullOrEmpty(text);
                    default: return false;
                }
            }
        }

        /// <summary>Numbers in invariant form ("3", "2.5"), bools as "true"/"false", null as "".</summary>
        public string AsString
        {
            get
            {
                switch (type)
                {
                    case Type.String: return text;
                    case Type.Number: return number.ToString(CultureInfo.InvariantCulture);
                    case Type.Bool: return flag ? "true" : "false";
                    // Yarn Spinner writes a null value as "null", not as the empty string this
                    // stub returns.
                    default: return "";
                }
            }
        }

        public string stringValue { get { return type == Type.String ? text : null; } }

        /// <summary>Yarn's loose equality: bools compare as bools, numbers as numbers, the rest as text.</summary>
        internal bool LooseEquals(Value other)
        {
            if (type == Type.Null || other.type == Type.Null)
                return AsString == other.AsString;
            if (type == Type.Bool || other.type == Type.Bool)
                return AsBool == other.AsBool;
            if (type == Type.Number || other.type == Type.Number)
            {
                float a, b;
                if (TryNumber(out a) && other.TryNumber(out b)) return a == b;
            }
            return AsString == other.AsString;
        }

        internal bool TryNumber(out float f)
        {
            if (type == Type.Number) { f = number; return true; }
            if (type == Type.Bool) { f = flag ? 1 : 0; return true; }
            if (type == Type.String) return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out f);
            f = 0; return false;
        }

        public override string ToString() { return AsString; }
    }
}
