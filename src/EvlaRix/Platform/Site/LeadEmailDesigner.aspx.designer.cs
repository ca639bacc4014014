namespace EvlaRix.Platform.Site
{
    public partial class LeadEmailDesigner
    {
        protected global::System.Web.UI.WebControls.Label headerLabel;

        protected global::System.Web.UI.WebControls.Label emailSubject;

        protected global::System.Web.UI.WebControls.TextBox emailTemplate;

        protected global::System.Web.UI.WebControls.Button saveButton;

        protected global::System.Web.UI.WebControls.Button cancelButton;
    }
}
