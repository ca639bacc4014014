namespace EvlaRix.ModuleAdmin.BulkEmail
{
    public partial class CampaignTypeContentGroup
    {
        protected global::System.Web.UI.WebControls.TextBox txtGroupName;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvGroupName;

        protected global::System.Web.UI.WebControls.RegularExpressionValidator revName;

        protected global::System.Web.UI.WebControls.TextBox txtTitle;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvTitle;

        protected global::System.Web.UI.WebControls.TextBox txtMinContent;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvMinContent;

        protected global::System.Web.UI.WebControls.TextBox txtMaxContent;

        protected global::System.Web.UI.WebControls.CompareValidator cvMaxNumberOfItems;

        protected global::System.Web.UI.WebControls.TextBox txtTruncationLength;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvTruncationLength;

        protected global::System.Web.UI.WebControls.RegularExpressionValidator revTruncationLength;

        protected global::System.Web.UI.WebControls.DropDownList ddlContentType;

        protected global::System.Web.UI.WebControls.CheckBox chkEnabled;

        protected global::System.Web.UI.WebControls.Button btnSaveCampaignTypeContentGroup;

        protected global::System.Web.UI.WebControls.Button btnReset;

        protected global::System.Web.UI.WebControls.GridView gvContentGroups;

        protected global::System.Web.UI.WebControls.HiddenField hdnEditButton;
    }
}
