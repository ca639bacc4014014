namespace EvlaRix.ModuleAdmin.Product
{
    public partial class AddMultimediaItem
    {
        protected global::System.Web.UI.WebControls.DropDownList ddlMultimediaType;
        protected global::System.Web.UI.WebControls.Literal ltlMediaItem;
        protected global::System.Web.UI.WebControls.TextBox txtName;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvName;
        protected global::System.Web.UI.WebControls.TextBox txtTitle;
        protected global::System.Web.UI.WebControls.TextBox txtThumbnailLink;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
        protected global::System.Web.UI.WebControls.DropDownList ddlLinkType;
        protected global::System.Web.UI.WebControls.TextBox txtTargetLink;
        protected global::System.Web.UI.WebControls.TextBox txtSortOrder;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvSortOrder;
        protected global::System.Web.UI.WebControls.CompareValidator cvSortOrder;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.WebControls.Button btnReset;
        protected global::System.Web.UI.WebControls.HiddenField hdnEnabledUpDown;
        protected global::System.Web.UI.WebControls.GridView gvMultimediaItems;
    }
}
