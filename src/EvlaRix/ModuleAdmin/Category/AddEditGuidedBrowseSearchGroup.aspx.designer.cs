namespace EvlaRix.ModuleAdmin.Category
{
    public partial class AddEditGuidedBrowseSearchGroup
    {
        protected global::System.Web.UI.WebControls.DropDownList searchGroupList;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvSearchGroup;

        protected global::System.Web.UI.WebControls.TextBox searchGroupName;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvName;

        protected global::System.Web.UI.WebControls.TextBox description;

        protected global::System.Web.UI.WebControls.TextBox prefix;

        protected global::System.Web.UI.WebControls.TextBox suffix;

        protected global::System.Web.UI.WebControls.TextBox groupSortOrder;

        protected global::System.Web.UI.WebControls.RegularExpressionValidator revGuidedBrowseSortOrder;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trNavigationLevelDisplay;

        protected global::System.Web.UI.WebControls.DropDownList navigationLevel;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trListType;

        protected global::System.Web.UI.WebControls.DropDownList listType;

        protected global::System.Web.UI.WebControls.CheckBox includeAll;

        protected global::System.Web.UI.WebControls.CheckBox enabled;
    }
}
