namespace EvlaRix.Platform
{
    public partial class DefaultModuleList
    {
        protected global::System.Web.UI.WebControls.GridView gvPageModule;
        protected global::System.Web.UI.WebControls.HiddenField hdnPageDefaultModuleId;
        protected global::System.Web.UI.WebControls.DropDownList ddlModule;
        protected global::System.Web.UI.WebControls.Button btnAddModule;
    }
}
