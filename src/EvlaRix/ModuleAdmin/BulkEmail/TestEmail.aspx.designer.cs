namespace EvlaRix.ModuleAdmin.BulkEmail
{
    public partial class TestEmail
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divCampaignOwners;

        protected global::System.Web.UI.WebControls.GridView gvOwnerEmails;

        protected global::System.Web.UI.WebControls.TextBox txtEmailList;

        protected global::System.Web.UI.WebControls.DropDownList ddlSendingOptions;
    }
}
