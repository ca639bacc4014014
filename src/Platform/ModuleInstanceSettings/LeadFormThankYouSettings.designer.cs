namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public partial class LeadFormThankYouSettings
    {
        protected global::System.Web.UI.WebControls.TextBox txtCustomText;
        protected global::System.Web.UI.WebControls.HiddenField hdnCustomText;
        protected global::System.Web.UI.WebControls.TextBox txtSubject;
        protected global::System.Web.UI.WebControls.HiddenField hdnSubject;
        protected global::System.Web.UI.WebControls.TextBox txtBody;
        protected global::System.Web.UI.WebControls.HiddenField hdnBody;
    }
}
