namespace EvlaRix.ModuleAdmin.Category
{
    public partial class AddEditSearchAspectContent
    {
        protected global::System.Web.UI.WebControls.DropDownList ddlContentType;

        protected global::System.Web.UI.WebControls.DropDownList ddlContent;

        protected global::System.Web.UI.WebControls.CheckBox chkOmitNorms;

        protected global::System.Web.UI.WebControls.Button btnAddContent;

        protected global::System.Web.UI.WebControls.GridView gvContents;
    }
}
