namespace EvlaRix.ModuleAdmin.Product
{
    public partial class Price
    {
        protected global::System.Web.UI.WebControls.Label lblType;
        protected global::System.Web.UI.WebControls.CheckBox chkInheritFromVendorBucket;
        protected global::System.Web.UI.WebControls.Panel pnlCustom;
        protected global::System.Web.UI.WebControls.Label lblRegion;
        protected global::System.Web.UI.WebControls.RadioButton rdbRegion;
        protected global::System.Web.UI.WebControls.DropDownList ddlRegion;
        protected global::System.Web.UI.WebControls.CheckBox chkExcludeRegion;
        protected global::System.Web.UI.WebControls.Label lblCountry;
        protected global::System.Web.UI.WebControls.RadioButton rdbCountry;
        protected global::System.Web.UI.WebControls.DropDownList ddlCountry;
        protected global::System.Web.UI.WebControls.CheckBox chkExcludeCountry;
        protected global::System.Web.UI.WebControls.Panel pnlPriceGroup;
        protected global::System.Web.UI.WebControls.Label lblPriceGroups;
        protected global::System.Web.UI.WebControls.DropDownList ddlPriceGroups;
        protected global::System.Web.UI.WebControls.Button btnAddLocation;
        protected global::System.Web.UI.WebControls.Button btnAddPriceGroup;
        protected global::System.Web.UI.WebControls.Button btnRemovePriceGroup;
        protected global::System.Web.UI.WebControls.GridView gvLocation;
        protected global::System.Web.UI.WebControls.DropDownList ddlCurrency;
        protected global::System.Web.UI.WebControls.Label lblCurrency;
        protected global::System.Web.UI.WebControls.TextBox txtPrice;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator revPrice;
    }
}
