namespace EvlaRix.ModuleAdmin.BulkEmail
{
    public partial class CampaignResend
    {
        protected global::System.Web.UI.WebControls.TextBox txtEmailList;
    }
}
