namespace EvlaRix.Platform.Site
{
    public partial class AddSite
    {
        protected global::System.Web.UI.WebControls.Label lblTitle;
        protected global::System.Web.UI.WebControls.Panel pnlEditSite;
        protected global::System.Web.UI.WebControls.DropDownList ddlNewSiteTemplates;
        protected global::System.Web.UI.WebControls.DropDownList ddlSiteType;
        protected global::System.Web.UI.WebControls.Label lblSiteIdDisplay;
        protected global::System.Web.UI.WebControls.Label lblSiteId;
        protected global::System.Web.UI.WebControls.Label lblSiteName;
        protected global::System.Web.UI.WebControls.TextBox txtSiteName;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvSiteName;
        protected global::System.Web.UI.WebControls.Label lblSiteCode;
        protected global::System.Web.UI.WebControls.TextBox txtCode;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvCode;
        protected global::System.Web.UI.WebControls.Label lblSiteImage;
        protected global::System.Web.UI.WebControls.Image imgSite;
        protected global::System.Web.UI.WebControls.FileUpload fuSiteImage;
        protected global::System.Web.UI.WebControls.Label lblMediaUrl;
        protected global::System.Web.UI.WebControls.TextBox txtMediaUrl;
        protected global::System.Web.UI.WebControls.CheckBox chkEnabledSite;
        protected global::System.Web.UI.WebControls.CheckBox enableHttpsCheckbox;
        protected global::System.Web.UI.WebControls.FileUpload fuArticleLinkImage;
        protected global::System.Web.UI.WebControls.HyperLink lnkSiteParameter;
        protected global::System.Web.UI.WebControls.HyperLink lnkActionList;
        protected global::System.Web.UI.WebControls.Label lblHTTPHeader;
        protected global::System.Web.UI.WebControls.GridView gvHttpAliasList;
        protected global::System.Web.UI.WebControls.HyperLink lnkAddHttpAlias;
        protected global::System.Web.UI.WebControls.Button btnEditSite;
        protected global::System.Web.UI.WebControls.Button btnSaveSite;
        protected global::System.Web.UI.WebControls.Button btnCancelSite;
        protected global::System.Web.UI.WebControls.Label lblError;
    }
}
