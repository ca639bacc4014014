using System.Web.UI;
using System.Web.UI.WebControls;

namespace EvlaRix
{
    /// <summary>
    /// The site's LinkButton (Web.config maps asp:LinkButton to it): renders one onclick, OnClientClick followed by the onclick
    /// that code adds to Attributes, as ASP.NET does. Mono's renders the added onclick before the joined one, and the browser
    /// keeps the first, so the view's confirmation was never asked.
    /// </summary>
    public class PostBackLinkButton : LinkButton
    {
        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            string onclick = Attributes["onclick"];
            if (onclick != null)
            {
                Attributes.Remove("onclick");
                string clientClick = OnClientClick;
                OnClientClick = clientClick.Length == 0 || clientClick.EndsWith(";") ? clientClick + onclick : clientClick + ";" + onclick;
            }

            base.AddAttributesToRender(writer);
        }
    }
}
