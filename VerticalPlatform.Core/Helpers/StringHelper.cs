using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

namespace VerticalPlatform.Core.Helpers
{
    /// <summary>
    /// Text checks and repairs for the values that the admin saves.
    /// </summary>
    public static class StringHelper
    {
        private static readonly Regex Tag = new Regex(@"<(/?)([a-zA-Z][a-zA-Z0-9]*)[^>]*?(/?)>");
        private static readonly HashSet<string> VoidTags = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "br", "hr", "img", "input", "meta", "link", "area", "base", "col", "embed", "param", "source", "track", "wbr"
        };

        /// <summary>
        /// Closes the tags that the html opens and leaves open, and drops closing tags that close nothing.
        /// </summary>
        public static string FixHtmlTagErrors(string html)
        {
            if (string.IsNullOrEmpty(html))
            {
                return html;
            }

            Stack<string> open = new Stack<string>();
            StringBuilder fixedHtml = new StringBuilder();
            int position = 0;
            foreach (Match match in Tag.Matches(html))
            {
                fixedHtml.Append(html, position, match.Index - position);
                position = match.Index + match.Length;
                string name = match.Groups[2].Value.ToLowerInvariant();
                if (match.Groups[1].Value.Length == 0)
                {
                    fixedHtml.Append(match.Value);
                    if (match.Groups[3].Value.Length == 0 && !VoidTags.Contains(name))
                    {
                        open.Push(name);
                    }
                }
                else if (open.Contains(name))
                {
                    while (open.Peek() != name)
                    {
                        fixedHtml.Append("</").Append(open.Pop()).Append('>');
                    }

                    open.Pop();
                    fixedHtml.Append(match.Value);
                }
            }

            fixedHtml.Append(html, position, html.Length - position);
            while (open.Count > 0)
            {
                fixedHtml.Append("</").Append(open.Pop()).Append('>');
            }

            return fixedHtml.ToString();
        }

        /// <summary>
        /// Checks a Ruby (ERB) template (an e-mail template, the guided browse module title naming rule) as far as can be without a
        /// Ruby engine: in the script of each &lt;% %&gt; its strings are closed and its brackets pair up; the text around is literal.
        /// </summary>
        public static bool ValidateRubyScript(string script)
        {
            return Regex.Matches(script ?? string.Empty, "<%(.*?)%>", RegexOptions.Singleline).Cast<Match>().All(m => ValidateRuby(m.Groups[1].Value));
        }

        private static bool ValidateRuby(string script)
        {
            Stack<char> brackets = new Stack<char>();
            char quote = '\0';
            for (int i = 0; i < (script ?? string.Empty).Length; i++)
            {
                char c = script[i];
                if (quote != '\0')
                {
                    if (c == '\\')
                    {
                        i++;
                    }
                    else if (c == quote)
                    {
                        quote = '\0';
                    }
                }
                else if (c == '"' || c == '\'')
                {
                    quote = c;
                }
                else if (c == '(' || c == '[' || c == '{')
                {
                    brackets.Push(c == '(' ? ')' : c == '[' ? ']' : '}');
                }
                else if ((c == ')' || c == ']' || c == '}') && (brackets.Count == 0 || brackets.Pop() != c))
                {
                    return false;
                }
            }

            return quote == '\0' && brackets.Count == 0;
        }

        /// <summary>
        /// The text as a segment of a URL: lower case letters and digits, other runs of characters as one hyphen.
        /// </summary>
        public static string FormatUrl(string text)
        {
            return Regex.Replace(HttpUtility.HtmlDecode(text ?? string.Empty).ToLowerInvariant(), "[^a-z0-9]+", "-").Trim('-');
        }

        public static string HtmlEncode(string text)
        {
            return HttpUtility.HtmlEncode(text);
        }

        /// <summary>
        /// The text without its HTML tags.
        /// </summary>
        public static string RemoveHtmlTags(string html)
        {
            return html == null ? null : Regex.Replace(html, "<[^>]*>", string.Empty);
        }

        /// <summary>
        /// The text without the character at its end, if it ends with it.
        /// </summary>
        public static string RemoveEndingCharacter(string text, char character)
        {
            return !string.IsNullOrEmpty(text) && text[text.Length - 1] == character ? text.Substring(0, text.Length - 1) : text;
        }

        /// <summary>
        /// The text without the comma at its end, if it ends with one.
        /// </summary>
        public static string RemoveEndingComma(string text)
        {
            return RemoveEndingCharacter(text, ',');
        }

        public static string GetCommaSeparatedString<T>(this IEnumerable<T> items)
        {
            return GetSeparatedString(items, item => item, ",");
        }

        public static string GetCommaSeparatedString<T>(this IEnumerable<T> items, Func<T, object> valueSelector)
        {
            return GetSeparatedString(items, valueSelector, ",");
        }

        /// <summary>
        /// The selected values of the items, invariant culture text joined by the separator.
        /// </summary>
        public static string GetSeparatedString<T>(IEnumerable<T> items, Func<T, object> valueSelector, string separator)
        {
            return string.Join(separator, items.Select(item => Convert.ToString(valueSelector(item), CultureInfo.InvariantCulture)));
        }

        /// <summary>
        /// The integers of a comma separated list; empty and non-numeric entries are skipped.
        /// </summary>
        public static List<int> GetIntegerListFromCommaSeparatedList(string list)
        {
            List<int> values = new List<int>();
            foreach (string item in (list ?? string.Empty).Split(','))
            {
                int value;
                if (int.TryParse(item.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
                {
                    values.Add(value);
                }
            }

            return values;
        }

        public static string RemoveEndingPipeline(this string text)
        {
            return text == null ? null : text.TrimEnd('|');
        }

        /// <summary>
        /// "IMPORT feed" becomes "Import Feed".
        /// </summary>
        public static string GetTitleCaseText(string text)
        {
            return CultureInfo.InvariantCulture.TextInfo.ToTitleCase((text ?? string.Empty).ToLowerInvariant());
        }
    }
}
