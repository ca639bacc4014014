namespace EvlaRix.Platform
{
    public partial class PageType
    {
        protected global::System.Web.UI.WebControls.DropDownList ddlPageCategory;

        protected global::System.Web.UI.WebControls.GridView gvPageType;

        protected global::System.Web.UI.WebControls.HyperLink lnkAddPageType;
    }
}
