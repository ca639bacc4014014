namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public partial class QuestionnaireSettings
    {
        protected global::System.Web.UI.WebControls.CheckBox chkLeadFormPopup;
        protected global::System.Web.UI.WebControls.HiddenField hdnLeadFormPopup;
    }
}
