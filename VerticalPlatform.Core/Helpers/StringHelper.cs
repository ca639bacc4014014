using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using HtmlAgilityPack;

namespace VerticalPlatform.Core.Helpers
{
    /// <summary>
    /// Text helpers: HTML, URLs and separated lists.
    /// </summary>
    public static class StringHelper
    {
        /// <summary>
        /// Closes the tags that the HTML leaves open and drops stray closing tags.
        /// </summary>
        public static string FixHtmlTagErrors(string html)
        {
            if (string.IsNullOrEmpty(html))
            {
                return html;
            }

            HtmlDocument document = new HtmlDocument { OptionFixNestedTags = true, OptionAutoCloseOnEnd = true };
            document.LoadHtml(html);
            return document.DocumentNode.OuterHtml;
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

        public static string GetCommaSeparatedString<T>(IEnumerable<T> items)
        {
            return GetSeparatedString(items, item => item, ",");
        }

        public static string GetCommaSeparatedString<T>(IEnumerable<T> items, Func<T, object> valueSelector)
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

        public static string RemoveEndingPipeline(string text)
        {
            return text == null ? null : text.TrimEnd('|');
        }
    }
}
