// Stand-in for the Burn engine's condition evaluation: NOT, AND, OR, parentheses, variables and comparisons with = <> < > <= >= ~= against numbers, quoted texts and versions (v1.2).
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace BurnEngine
{
    internal class Condition
    {
        private static readonly Regex Token = new Regex(@"\s*(""[^""]*""|v\d+(\.\d+)*|<>|<=|>=|~=|[=<>()]|[A-Za-z_][\w.]*|-?\d+)");
        private readonly string _text;
        private readonly Engine _engine;
        private int _position;

        public Condition(string text, Engine engine)
        {
            _text = text;
            _engine = engine;
        }

        public bool Evaluate()
        {
            if (_text.Trim().Length == 0) return true;
            bool result = Or();
            if (Peek() != null) throw new FormatException("Unexpected '" + Peek() + "' in condition: " + _text);
            return result;
        }

        private bool Or()
        {
            bool result = And();
            while (Is("OR")) { Next(); result = And() | result; }
            return result;
        }

        private bool And()
        {
            bool result = Not();
            while (Is("AND")) { Next(); result = Not() & result; }
            return result;
        }

        private bool Not()
        {
            if (Is("NOT")) { Next(); return !Not(); }
            if (Is("(")) { Next(); bool inner = Or(); Expect(")"); return inner; }
            object left = Operand(Next());
            string op = Peek();
            // Only these seven comparisons are known here. The Burn engine's syntax also has the
            // substring operators ><, << and >>, and case-insensitive forms of the others such as
            // ~<>, which this stub does not handle.
            if (op != "=" && op != "<>" && op != "<" && op != ">" && op != "<=" && op != ">=" && op != "~=")
            {
                return IsTrue(left);
            }
            Next();
            object right = Operand(Next());
            int compared = Compare(left, right, op == "~=");
            switch (op)
            {
                case "=": case "~=": return compared == 0;
                case "<>": return compared != 0;
                case "<": return compared < 0;
                case ">": return compared > 0;
                case "<=": return compared <= 0;
                default: return compared >= 0;
            }
        }

        private object Operand(string token)
        {
            if (token == null) throw new FormatException("Condition ends early: " + _text);
            if (token.StartsWith("\"")) return token.Trim('"');
            if (Regex.IsMatch(token, @"^v\d")) return new Version(token.Substring(1).Contains(".") ? token.Substring(1) : token.Substring(1) + ".0");
            long number;
            if (long.TryParse(token, NumberStyles.Integer, CultureInfo.InvariantCulture, out number)) return number;
            return _engine.Value(token);
        }

        private static bool IsTrue(object value)
        {
            if (value == null) return false;
            if (value is long) return (long)value != 0;
            if (value is Version) return true;
            return ((string)value).Length > 0;
        }

        private static int Compare(object left, object right, bool ignoreCase)
        {
            if (left == null || right == null) return left == right ? 0 : left == null ? -1 : 1;
            long l, r;
            if (long.TryParse(Convert.ToString(left, CultureInfo.InvariantCulture), out l) && long.TryParse(Convert.ToString(right, CultureInfo.InvariantCulture), out r)) return l.CompareTo(r);
            if (left is Version || right is Version) return new Version(left.ToString().TrimStart('v')).CompareTo(new Version(right.ToString().TrimStart('v')));
            return string.Compare(left.ToString(), right.ToString(), ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
        }

        private string Peek()
        {
            var match = Token.Match(_text, _position);
            return match.Success && match.Index == _position ? match.Groups[1].Value : null;
        }

        private string Next()
        {
            var match = Token.Match(_text, _position);
            if (!match.Success || match.Index != _position) return null;
            _position += match.Length;
            return match.Groups[1].Value;
        }

        private bool Is(string word)
        {
            return string.Equals(Peek(), word, StringComparison.Ordinal);
        }

        private void Expect(string token)
        {
            if (Next() != token) throw new FormatException("Expected '" + token + "' in condition: " + _text);
        }
    }
}
