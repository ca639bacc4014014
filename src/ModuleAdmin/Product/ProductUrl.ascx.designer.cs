namespace EvlaRix.ModuleAdmin.Product
{
    public partial class ProductUrl
    {
        protected global::System.Web.UI.WebControls.RadioButton rdbRegion;
        protected global::System.Web.UI.WebControls.DropDownList ddlRegion;
        protected global::System.Web.UI.WebControls.CheckBox chkExcludeRegion;
        protected global::System.Web.UI.WebControls.RadioButton rdbCountry;
        protected global::System.Web.UI.WebControls.DropDownList ddlCountry;
        protected global::System.Web.UI.WebControls.CheckBox chkExcludeCountry;
        protected global::System.Web.UI.WebControls.RadioButton rdbState;
        protected global::System.Web.UI.WebControls.DropDownList ddlStateCountry;
        protected global::System.Web.UI.WebControls.CheckBox chkExcludeState;
        protected global::System.Web.UI.WebControls.Button btnAddLocation;
        protected global::System.Web.UI.WebControls.GridView gvLocation;
        protected global::System.Web.UI.WebControls.TextBox txtUrlDisplayText;
        protected global::System.Web.UI.WebControls.TextBox txtUrl;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator revUrl;
    }
}
