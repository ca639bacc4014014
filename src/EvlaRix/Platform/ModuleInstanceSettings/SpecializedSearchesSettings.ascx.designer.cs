namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public partial class SpecializedSearchesSettings
    {
        protected global::System.Web.UI.WebControls.TextBox txtSearchCategoryId;
        protected global::System.Web.UI.WebControls.TextBox txtDisplayName;
        protected global::System.Web.UI.WebControls.Button btnAddSearchCategory;
        protected global::System.Web.UI.WebControls.ListBox lstSearchCategories;
        protected global::System.Web.UI.WebControls.HiddenField hdnSearchCategories;
        protected global::System.Web.UI.WebControls.Button btnCategoryMoveUp;
        protected global::System.Web.UI.WebControls.Button btnCategoryMoveDown;
        protected global::System.Web.UI.WebControls.Button btnCategoryRemove;
        protected global::System.Web.UI.WebControls.TextBox txtSearchCategoryDescription;
        protected global::System.Web.UI.WebControls.HiddenField hdnSearchCategoryDescription;
    }
}
