namespace EvlaRix.ModuleAdmin.Contact
{
    public partial class AddContact
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.GridView gvAddress;
        protected global::System.Web.UI.WebControls.Panel pnlAddress;
        protected global::System.Web.UI.WebControls.DropDownList ddlContactType;
        protected global::System.Web.UI.WebControls.TextBox txtCompany;
        protected global::System.Web.UI.WebControls.TextBox txtAttention;
        protected global::System.Web.UI.WebControls.TextBox txtAddress1;
        protected global::System.Web.UI.WebControls.TextBox txtAddress2;
        protected global::System.Web.UI.WebControls.TextBox txtCity;
        protected global::System.Web.UI.WebControls.TextBox txtState;
        protected global::System.Web.UI.WebControls.TextBox txtPostalCode;
        protected global::System.Web.UI.WebControls.TextBox txtCountry;
        protected global::System.Web.UI.WebControls.Button btnAddAddress;
        protected global::System.Web.UI.WebControls.Button btnCancelAddress;
    }
}
