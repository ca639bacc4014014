namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public partial class SearchHeaderSettings
    {
        protected global::System.Web.UI.WebControls.TextBox noSearchResultsMessage;
        protected global::System.Web.UI.WebControls.HiddenField noSearchResultsMessageHiddenVal;
        protected global::System.Web.UI.WebControls.CheckBox contentCountChkBox;
        protected global::System.Web.UI.WebControls.HiddenField contentCountChkBoxHiddenVal;
        protected global::System.Web.UI.WebControls.CheckBox noSearchPerformedChkBox;
        protected global::System.Web.UI.WebControls.HiddenField noSearchPerformedMessageChkBoxHiddenVal;
        protected global::System.Web.UI.WebControls.Label noSearchPerformedMessageLabel;
        protected global::System.Web.UI.WebControls.TextBox noSearchPerformedMessage;
        protected global::System.Web.UI.WebControls.HiddenField noSearchPerformedMessageHiddenVal;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.TextBox subHeadingText;
        protected global::System.Web.UI.WebControls.HiddenField subHeadingHiddenVal;
    }
}
