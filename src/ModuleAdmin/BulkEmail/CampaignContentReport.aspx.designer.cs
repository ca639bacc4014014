namespace EvlaRix.ModuleAdmin.BulkEmail {
    public partial class CampaignContentReport {
        protected global::System.Web.UI.WebControls.Label lblCampaignType;
        protected global::System.Web.UI.WebControls.DropDownList ddlCampaignType;
        protected global::System.Web.UI.WebControls.Label lblContentGroup;
        protected global::System.Web.UI.WebControls.DropDownList ddlContentGroup;
        protected global::System.Web.UI.WebControls.Label lblContentType;
        protected global::System.Web.UI.WebControls.DropDownList ddlContentType;
        protected global::System.Web.UI.WebControls.Label lblContent;
        protected global::System.Web.UI.WebControls.TextBox txtContent;
        protected global::System.Web.UI.WebControls.CompareValidator cvContent;
        protected global::System.Web.UI.WebControls.Label lblVendorContent;
        protected global::System.Web.UI.WebControls.DropDownList ddlVendorContent;
        protected global::System.Web.UI.WebControls.Button btnSubmit;
        protected global::System.Web.UI.WebControls.Button btnReset;
        protected global::System.Web.UI.WebControls.Label lblArticleName;
        protected global::System.Web.UI.WebControls.Repeater rptCampaignList;
        protected Pager pagerReport;
        protected global::System.Web.UI.WebControls.Label lblMessage;
        protected global::System.Web.UI.WebControls.Panel pnlDownload;
        protected global::System.Web.UI.WebControls.RadioButton rdbXlsx;
        protected global::System.Web.UI.WebControls.RadioButton rdbXls;
        protected global::System.Web.UI.WebControls.Button btnDownload;
    }
}
