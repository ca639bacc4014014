namespace EvlaRix.Platform.Region
{
    public partial class RegionEditor
    {
        protected global::System.Web.UI.WebControls.TextBox txtRegionName;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvRegionName;

        protected global::System.Web.UI.WebControls.RegularExpressionValidator revRegionName;

        protected global::System.Web.UI.WebControls.DropDownList ddlRegionType;

        protected global::System.Web.UI.WebControls.TextBox txtDescription;

        protected global::System.Web.UI.WebControls.ListBox lbRemainingLocations;

        protected global::System.Web.UI.WebControls.Button btnAddItem;

        protected global::System.Web.UI.WebControls.Button btnRemoveItem;

        protected global::System.Web.UI.WebControls.Button btnAddAllItems;

        protected global::System.Web.UI.WebControls.Button btnRemoveAllItems;

        protected global::System.Web.UI.WebControls.ListBox lbAddedLocations;

        protected global::System.Web.UI.WebControls.Button btnSave;

        protected global::System.Web.UI.WebControls.HyperLink lnkBack;
    }
}
