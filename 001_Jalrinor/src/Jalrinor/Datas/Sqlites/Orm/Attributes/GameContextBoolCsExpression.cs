/*
 * Compiles a condition once into a tree of closures, then evaluates it against GameContext on each
 * Value call. Parse splits the text into tokens, and a recursive descent (ParseOr, ParseAnd,
 * ParseComparison, ParseUnary, ParsePrimary, lowest precedence first) builds one Func<object> per
 * part and gathers every key it meets into keys. Parse must run before Value and before the first
 * StartListening, because root and keys are set only there.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Jalrinor.Datas.Sqlites.Orm.Attributes
{
    /// <summary>
    /// A boolean C#-style expression over GameContext keys, as the tables write their conditions, e.g.
    /// <c>og_enemy_killed &gt;= 5 &amp;&amp; !(og_hp_left &lt; 0.5) || og_win == true</c>:
    /// comparisons (== != &lt; &lt;= &gt; &gt;=), &amp;&amp;, ||, !, parentheses, numbers, "strings", true and false.
    /// A key is read through GameContext.GetValue; a key alone is true when it is true or not 0; an empty text is false.
    /// Listeners are told, with the change's messages, when a key the expression reads changes and the expression is then true.
    /// </summary>
    public class GameContextBoolCsExpression
    {
        /// <summary>
        /// \G makes each match start where the previous one ended, so tokenizing stops at the first
        /// text that no alternative fits. Numbers are tried before \w+, so "-3.5" is one number
        /// token.
        /// </summary>
        private static readonly Regex TOKEN = new Regex("\\G\\s*(-?\\d+(\\.\\d+)?|\\w+|\"[^\"]*\"|&&|\\|\\||[=!<>]=|[<>!()])");

        private string text;
        private List<string> tokens;
        private int position;
        private Func<object> root;
        private List<string> keys = new List<string>();
        private List<Action<object[]>> listeners = new List<Action<object[]>>();

        public GameContextBoolCsExpression(string text)
        {
            this.text = text;
        }

        public static GameContextBoolCsExpression Get(string text)
        {
            return new GameContextBoolCsExpression(text);
        }

        public void Parse()
        {
            this.tokens = new List<string>();
            foreach (Match match in TOKEN.Matches(this.text))
            {
                this.tokens.Add(match.Groups[1].Value);
            }
            this.position = 0;
            // Resetting position makes the descent read from the first token; text of only
            // whitespace also yields no tokens, so its root is the constant false.
            this.root = this.tokens.Count > 0 ? this.ParseOr() : () => false;
        }

        public bool Value()
        {
            return IsTrue(this.root());
        }

        public void StartListening(Action<object[]> listener)
        {
            // GameContext gets one registration per key however many listeners there are; later
            // listeners only join the list.
            if (this.listeners.Count == 0)
            {
                foreach (string key in this.keys)
                {
                    GameContext.Instance.RegisterKeyListener(key, this.OnKeyChanged);
                }
            }
            this.listeners.Add(listener);
        }

        public void StopListening(Action<object[]> listener)
        {
            this.listeners.Remove(listener);
            if (this.listeners.Count == 0)
            {
                foreach (string key in this.keys)
                {
                    GameContext.Instance.UnregisterKeyListener(key, this.OnKeyChanged);
                }
            }
        }

        private void OnKeyChanged(string key, object[] messages)
        {
            if (this.Value())
            {
                // The list is copied first, so a listener may start or stop listening while being
                // told. Nothing is told when the expression is false after the change.
                foreach (Action<object[]> listener in this.listeners.ToArray())
                {
                    listener(messages);
                }
            }
        }

        /// <summary>
        /// Lowest precedence: "a &amp;&amp; b || c" groups as (a &amp;&amp; b) || c, folded to the
        /// left.
        /// </summary>
        private Func<object> ParseOr()
        {
            Func<object> left = this.ParseAnd();
            while (this.Accept("||"))
            {
                // The current left and right go into fresh locals so the new closure keeps these
                // values; capturing left itself would make the closure call itself once left is
                // reassigned.
                Func<object> l = left, r = this.ParseAnd();
                left = () => IsTrue(l()) || IsTrue(r());
            }
            return left;
        }

        private Func<object> ParseAnd()
        {
            Func<object> left = this.ParseComparison();
            while (this.Accept("&&"))
            {
                Func<object> l = left, r = this.ParseComparison();
                left = () => IsTrue(l()) && IsTrue(r());
            }
            return left;
        }

        private Func<object> ParseComparison()
        {
            Func<object> left = this.ParseUnary();
            // At most one comparison operator is taken here, so in "a < b < c" the second < is not
            // consumed.
            string op = this.position < this.tokens.Count ? this.tokens[this.position] : null;
            switch (op)
            {
                case "==":
                case "!=":
                case "<":
                case "<=":
                case ">":
                case ">=":
                    this.position++;
                    Func<object> right = this.ParseUnary();
                    // Example: x >= 5 with x at 7. Compare turns both into 7.0 and 5.0, Comparer
                    // gives a positive number, and Test(">=") returns true.
                    return () => Test(op, Compare(left(), right()));
            }
            return left;
        }

        private Func<object> ParseUnary()
        {
            // ! binds tighter than comparisons, so "!a == b" reads as (!a) == b.
            if (this.Accept("!"))
            {
                Func<object> operand = this.ParseUnary();
                return () => !IsTrue(operand());
            }
            return this.ParsePrimary();
        }

        private Func<object> ParsePrimary()
        {
            string token = this.tokens[this.position++];
            if (token == "(")
            {
                Func<object> inner = this.ParseOr();
                this.Accept(")");
                return inner;
            }
            // Checked before the key case, since \w+ also matches true and false.
            if (token == "true" || token == "false")
            {
                object flag = token == "true";
                return () => flag;
            }
            if (token[0] == '-' || char.IsDigit(token[0]))
            {
                // InvariantCulture reads the point as the decimal mark whatever the device locale.
                object number = double.Parse(token, CultureInfo.InvariantCulture);
                return () => number;
            }
            if (token[0] == '"')
            {
                object str = token.Substring(1, token.Length - 2);
                return () => str;
            }
            // Every other token is a key, read from GameContext at each evaluation rather than at
            // parse time.
            this.keys.Add(token);
            return () => GameContext.Instance.GetValue(token);
        }

        private bool Accept(string token)
        {
            if (this.position < this.tokens.Count && this.tokens[this.position] == token)
            {
                this.position++;
                return true;
            }
            return false;
        }

        private static bool Test(string op, int comparison)
        {
            switch (op)
            {
                case "==":
                    return comparison == 0;
                case "!=":
                    return comparison != 0;
                case "<":
                    return comparison < 0;
                case "<=":
                    return comparison <= 0;
                case ">":
                    return comparison > 0;
                default:
                    return comparison >= 0;
            }
        }

        /// <summary>
        /// Numbers compare as numbers; the right side is read as the left side's kind (bool, number or string).
        /// </summary>
        private static int Compare(object left, object right)
        {
            left = Normalize(left);
            right = Normalize(right);
            // Example: a bool key compared with true converts true to bool, and a number compared
            // with the string "5" parses it to 5.0.
            return Comparer.Default.Compare(left, Convert.ChangeType(right, left.GetType(), CultureInfo.InvariantCulture));
        }

        private static object Normalize(object value)
        {
            // Every value that is not a bool or a string becomes a double, so 3 and 3.0 are equal.
            return value is bool || value is string ? value : Convert.ToDouble(value, CultureInfo.InvariantCulture);
        }

        private static bool IsTrue(object value)
        {
            // A value that is not a bool is true when its double value is not 0.
            return value is bool ? (bool)value : Convert.ToDouble(value, CultureInfo.InvariantCulture) != 0;
        }
    }
}
