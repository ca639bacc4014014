namespace EvlaRix.Platform.Site
{
    public partial class LeadEmailTemplateView
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead head;

        protected global::System.Web.UI.WebControls.PlaceHolder phView;
    }
}
