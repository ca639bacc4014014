using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace VerticalPlatform.Core.Helpers
{
    /// <summary>
    /// Text helpers.
    /// </summary>
    public static class StringHelper
    {
        private static readonly Regex HtmlTag = new Regex(@"<(/?)([A-Za-z][A-Za-z0-9]*)\b[^>]*?(/?)>", RegexOptions.Compiled);

        private static readonly HashSet<string> VoidElements = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "area", "base", "br", "col", "embed", "hr", "img", "input", "link", "meta", "param", "source", "track", "wbr"
        };

        /// <summary>
        /// Balances the HTML's tags: a closing tag without its opening tag goes, a tag left open is closed where its parent closes or at the end.
        /// </summary>
        public static string FixHtmlTagErrors(string html)
        {
            if (string.IsNullOrEmpty(html))
            {
                return html;
            }

            StringBuilder result = new StringBuilder();
            List<string> open = new List<string>();
            int position = 0;
            foreach (Match tag in HtmlTag.Matches(html))
            {
                result.Append(html, position, tag.Index - position);
                position = tag.Index + tag.Length;
                string name = tag.Groups[2].Value.ToLowerInvariant();
                if (tag.Groups[1].Value.Length == 0)
                {
                    result.Append(tag.Value);
                    if (tag.Groups[3].Value.Length == 0 && !VoidElements.Contains(name))
                    {
                        open.Add(name);
                    }
                }
                else if (open.Contains(name))
                {
                    while (open[open.Count - 1] != name)
                    {
                        result.Append("</").Append(open[open.Count - 1]).Append('>');
                        open.RemoveAt(open.Count - 1);
                    }

                    result.Append(tag.Value);
                    open.RemoveAt(open.Count - 1);
                }
            }

            result.Append(html, position, html.Length - position);
            for (int i = open.Count - 1; i >= 0; i--)
            {
                result.Append("</").Append(open[i]).Append('>');
            }

            return result.ToString();
        }
    }
}
