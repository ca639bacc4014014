using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace EvlaRix
{
    /// <summary>
    /// The site's TextBox (Web.config maps asp:TextBox to it): a multi-line box renders its text right after the line break that
    /// the browser drops, as ASP.NET does, so it posts back exactly the text that it was given. Mono's ends that line with
    /// WriteLine, so the writer indents the text with tabs that the browser keeps.
    /// </summary>
    public class PostBackTextBox : TextBox
    {
        protected override void Render(HtmlTextWriter writer)
        {
            RenderBeginTag(writer);
            if (TextMode == TextBoxMode.MultiLine)
            {
                writer.Write("\r\n" + HttpUtility.HtmlEncode(Text));
            }

            RenderEndTag(writer);
        }
    }
}
