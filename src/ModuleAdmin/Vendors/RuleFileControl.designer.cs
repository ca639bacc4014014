namespace EvlaRix.ModuleAdmin.Vendors
{
    public partial class RuleFileControl
    {
        protected global::System.Web.UI.WebControls.FileUpload fuRuleFile;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RuleFileValidator;
        protected global::System.Web.UI.WebControls.Button btnAddRuleFile;
        protected global::System.Web.UI.WebControls.GridView gvRuleFile;
    }
}
