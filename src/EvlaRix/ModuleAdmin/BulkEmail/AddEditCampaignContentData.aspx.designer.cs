namespace EvlaRix.ModuleAdmin.BulkEmail
{
    public partial class AddEditCampaignContentData
    {
        protected global::System.Web.UI.WebControls.DropDownList ddlContentGroups;

        protected global::System.Web.UI.WebControls.TextBox txtContentId;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvContentId;

        protected global::System.Web.UI.WebControls.CompareValidator cvContentId;

        protected global::System.Web.UI.WebControls.TextBox txtSortOrder;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvSortOrder;

        protected global::System.Web.UI.WebControls.CompareValidator cvSortOrder;

        protected global::System.Web.UI.WebControls.CheckBox chkEnabled;

        protected global::System.Web.UI.WebControls.Button btnSaveContent;

        protected global::System.Web.UI.WebControls.Button btnReset;

        protected global::System.Web.UI.WebControls.Button btnClose;

        protected global::System.Web.UI.WebControls.Repeater rptrCampaignTypeContentGroup;

        protected global::System.Web.UI.WebControls.HiddenField hdnSelectedRow;
    }
}
