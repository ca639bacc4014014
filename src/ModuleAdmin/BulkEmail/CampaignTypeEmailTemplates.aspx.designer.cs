namespace EvlaRix.ModuleAdmin.BulkEmail
{
    public partial class CampaignTypeEmailTemplates
    {
        protected global::System.Web.UI.WebControls.GridView gvEmailTemplate;
    }
}
