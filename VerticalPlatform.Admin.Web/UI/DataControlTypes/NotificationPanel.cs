using System.Web.UI;
using System.Web.UI.WebControls;

namespace VerticalPlatform.Admin.Web.UI.DataControlTypes
{
    /// <summary>
    /// Shows a message as text in a div of class "notify notify-{MessageType}" (ok, error, warning, info); renders nothing without a message.
    /// </summary>
    public class NotificationPanel : WebControl
    {
        public NotificationPanel()
            : base(HtmlTextWriterTag.Div)
        {
        }

        public string Message { get; set; }

        public string MessageType { get; set; }

        protected override void Render(HtmlTextWriter writer)
        {
            if (!string.IsNullOrEmpty(this.Message))
            {
                base.Render(writer);
            }
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Class, "notify notify-" + this.MessageType);
            base.AddAttributesToRender(writer);
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            writer.WriteEncodedText(this.Message);
        }
    }
}
