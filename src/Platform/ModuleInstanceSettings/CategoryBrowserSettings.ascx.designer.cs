namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public partial class CategoryBrowserSettings
    {
        protected global::System.Web.UI.WebControls.TextBox categoryIdTextbox;
        protected global::System.Web.UI.WebControls.ListBox categoryList;
        protected global::System.Web.UI.WebControls.TextBox displayName;
        protected global::System.Web.UI.WebControls.HiddenField hdnCategoryList;
    }
}
