using System.Text;
using System.Web;
using VerticalPlatform.Core.Web.Dto.Articles;

namespace VerticalPlatform.Core.Web.UI.Articles
{
    /// <summary>
    /// A plain stand-in for the public site's article renderer (a renderer is not rebuilt here): the editor's previews show each
    /// section's title as a heading and its resources' HTML (Text).
    /// </summary>
    public static class RenderingEngine
    {
        public static string GetArticlePreviewHtml(Article article, int siteId, string header, string footer)
        {
            StringBuilder html = new StringBuilder(header);
            html.Append("<div class=\"article\">");
            foreach (Section section in article.Sections)
            {
                html.Append("<div class=\"section\">");
                if (!string.IsNullOrEmpty(section.Title))
                {
                    html.Append("<h2>").Append(HttpUtility.HtmlEncode(section.Title)).Append("</h2>");
                }

                foreach (Resource resource in section.Resources)
                {
                    html.Append(GetRenderedResource(article.Id, resource, siteId, false, true, null, string.Empty, string.Empty));
                }

                html.Append("</div>");
            }

            return html.Append("</div>").Append(footer).ToString();
        }

        public static string GetRenderedResource(int articleId, Resource resource, int siteId, bool isPublished, bool isPreview, object context, string header, string footer)
        {
            return header + "<div class=\"" + HttpUtility.HtmlAttributeEncode(resource.CssClass ?? string.Empty) + "\">" + resource.Text + "</div>" + footer;
        }
    }
}
