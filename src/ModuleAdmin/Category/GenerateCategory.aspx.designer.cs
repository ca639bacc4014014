namespace EvlaRix.ModuleAdmin.Category
{
    public partial class GenerateCategory
    {
        protected global::System.Web.UI.WebControls.DropDownList searchCategoryList;

        protected global::System.Web.UI.WebControls.DropDownList fixedGuidedBrowseList;

        protected global::System.Web.UI.WebControls.DropDownList fixedGuidedBrowsePermutation;

        protected global::System.Web.UI.WebControls.Button generate;
    }
}
