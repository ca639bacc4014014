namespace EvlaRix.ModuleAdmin.Tag
{
    public partial class TagManagement
    {
        protected global::System.Web.UI.WebControls.Label lblHeader;
        protected global::System.Web.UI.WebControls.TextBox txtSearch;
        protected global::System.Web.UI.WebControls.Button btnTags;
        protected global::System.Web.UI.WebControls.GridView gvTag;
        protected global::System.Web.UI.WebControls.HiddenField hdnTagId;
        protected global::System.Web.UI.WebControls.Label lblMessage;
    }
}
