// Stand-in for the maker's library Belveza.Parsers.Expressions (not obtainable).
// Variables are written {Name}; a dictionary key may be the bare name or the braced form ({Environment.X}).
// An expression is a function call such as Concat('a', {X}); its evaluation is handed on to NCalc.
// A variable the dictionary lacks is recorded in MissingItems and evaluates as null.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using NCalc;

namespace Belveza.Parsers.Expressions
{
    public class ExpressionDictionary : Dictionary<string, object>
    {
        public ExpressionDictionary() : base(StringComparer.OrdinalIgnoreCase) { }

        public List<string> MissingItems { get; } = new List<string>();

        // A later value replaces an earlier one under the same name (a stage value replaces its default).
        public new void Add(string key, object value) { this[key] = value; }
    }

    public class ExpressionParser
    {
        private static readonly Regex VariableRegex = new Regex(@"\{([^{}]+)\}");
        private static readonly Regex CallRegex = new Regex(@"^\s*[A-Za-z_][A-Za-z0-9_]*\s*\(.*\)\s*$", RegexOptions.Singleline);

        public static bool IsExpression(string text)
        {
            return text != null && CallRegex.IsMatch(text);
        }

        public static string[] GetVariableNames(string text)
        {
            if (text == null) return new string[0];
            return VariableRegex.Matches(text).Cast<Match>().Select(m => m.Groups[1].Value).Distinct(StringComparer.OrdinalIgnoreCase).ToArray();
        }

        public static string ReplaceVariables(string text, ExpressionDictionary dict)
        {
            if (text == null) return null;
            return VariableRegex.Replace(text, m => TryGet(dict, m, out object value) ? Convert.ToString(value, CultureInfo.InvariantCulture) : m.Value);
        }

        public object Eval(string text, ExpressionDictionary dict)
        {
            var parameters = new Dictionary<string, object>();
            string prepared = VariableRegex.Replace(text, m =>
            {
                if (!TryGet(dict, m, out object value)) dict?.MissingItems.Add(m.Groups[1].Value);
                string name = "p" + parameters.Count;
                parameters[name] = value;
                return "[" + name + "]";
            });
            var expression = new Expression(prepared, ExpressionOptions.NoCache);
            foreach (var p in parameters) expression.Parameters[p.Key] = p.Value;
            expression.Functions["Concat"] = args => string.Concat(Enumerable.Range(0, args.Count).Select(i => Convert.ToString(args.Evaluate(i), CultureInfo.InvariantCulture)));
            expression.Functions["CreateGUID"] = args => Guid.NewGuid().ToString();
            expression.Functions["Now"] = args => DateTime.Now;
            return expression.Evaluate();
        }

        private static bool TryGet(ExpressionDictionary dict, Match m, out object value)
        {
            value = null;
            if (dict == null) return false;
            return dict.TryGetValue(m.Value, out value) || dict.TryGetValue(m.Groups[1].Value, out value);
        }
    }

    public static class ExpressionUtils
    {
        public static bool IsNumeric(string text)
        {
            return !string.IsNullOrEmpty(text) && text.All(char.IsDigit);
        }

        public static string TrimStart(string text, char[] chars)
        {
            return text?.TrimStart(chars);
        }
    }
}
