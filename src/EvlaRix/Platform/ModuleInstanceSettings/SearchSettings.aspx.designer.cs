namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public partial class SearchSettings
    {
        protected global::System.Web.UI.WebControls.CheckBox chkAutoComplete;
        protected global::System.Web.UI.WebControls.HiddenField hdnAutoComplete;
        protected global::System.Web.UI.WebControls.Literal ltlSearchTruncation;
        protected global::System.Web.UI.WebControls.TextBox txtSearchTruncation;
        protected global::System.Web.UI.WebControls.HiddenField hdnSearchTruncation;
        protected global::System.Web.UI.WebControls.CompareValidator cpvSearchTruncation;
    }
}
