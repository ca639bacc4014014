namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public partial class PasswordResetSettings
    {
        protected global::System.Web.UI.WebControls.TextBox txtNoOfDates;
        protected global::System.Web.UI.WebControls.HiddenField hdnNoOfDates;
        protected global::System.Web.UI.WebControls.TextBox txtKeywords;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator revKeywords;
        protected global::System.Web.UI.WebControls.TextBox txtDescription;
        protected global::System.Web.UI.WebControls.DropDownList ddlReferrelPolicy;
    }
}
