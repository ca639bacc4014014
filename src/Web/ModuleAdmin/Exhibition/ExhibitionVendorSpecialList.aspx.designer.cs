namespace EvlaRix.ModuleAdmin.Exhibition
{
    public partial class ExhibitionVendorSpecialList
    {
        protected global::System.Web.UI.WebControls.Literal ltlTitle;

        protected global::System.Web.UI.WebControls.HyperLink lnkAddSpecial;

        protected global::System.Web.UI.WebControls.GridView gvSpecials;

        protected global::EvlaRix.ModuleAdmin.Exhibition.Pager pagerVendors;

        protected global::System.Web.UI.WebControls.HiddenField hdnExhibitionVendorSpecialId;

        protected global::System.Web.UI.WebControls.Label lblMessage;

        protected global::System.Web.UI.WebControls.Button btnBack;
    }
}
