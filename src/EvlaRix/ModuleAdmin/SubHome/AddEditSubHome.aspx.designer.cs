namespace EvlaRix.ModuleAdmin.SubHome
{
    public partial class AddEditSubHome
    {
        protected global::System.Web.UI.WebControls.Literal ltlSubHomeTitle;
        protected global::System.Web.UI.WebControls.TextBox txtSubHomeTitle;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvSubHomeTitle;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator revSubHomeTitle;
        protected global::System.Web.UI.WebControls.Literal ltlSubHomeName;
        protected global::System.Web.UI.WebControls.TextBox txtSubHomeName;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvSubHomeName;
        protected global::System.Web.UI.WebControls.Literal ltlCategory;
        protected global::System.Web.UI.WebControls.TextBox txtCategoryName;
        protected global::System.Web.UI.WebControls.HiddenField hdnCategoryId;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvCategoryName;
        protected global::System.Web.UI.WebControls.Literal ltlOrder;
        protected global::System.Web.UI.WebControls.TextBox txtOrder;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvOrder;
        protected global::System.Web.UI.WebControls.CompareValidator cvOrder;
        protected global::System.Web.UI.WebControls.Label lblEnableSubHome;
        protected global::System.Web.UI.WebControls.CheckBox chkSubHomeEnabled;
    }
}
