namespace EvlaRix.ModuleAdmin.Exhibition
{
    public partial class ExhibitionVendorSort
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divVendorList;

        protected global::System.Web.UI.WebControls.HiddenField hdnVendorSortOrder;
    }
}
