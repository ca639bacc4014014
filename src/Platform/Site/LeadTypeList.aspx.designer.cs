namespace EvlaRix.Platform.Site
{
    public partial class LeadTypeList
    {
        protected global::System.Web.UI.WebControls.HyperLink lnkAddLeadType;

        protected global::System.Web.UI.WebControls.Label lblTitle;

        protected global::System.Web.UI.WebControls.GridView gvLeadTypes;

        protected global::System.Web.UI.WebControls.HyperLink lnkClickthroughType;

        protected global::System.Web.UI.WebControls.Label lblClickThrough;

        protected global::System.Web.UI.WebControls.GridView gvClickthrough;
    }
}
