namespace EvlaRix.ModuleAdmin.Category
{
    public partial class AddCategorySearchGroupSearchOptions
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divSelectedOptions;

        protected global::System.Web.UI.WebControls.Button btnAddOption;

        protected global::System.Web.UI.WebControls.LinkButton lbtnRemoveAll;

        protected global::System.Web.UI.WebControls.GridView gvSelectedOptionList;

        protected global::System.Web.UI.WebControls.Button btnApplyChanges;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divAddOptions;

        protected global::System.Web.UI.WebControls.Button btnBack;

        protected global::System.Web.UI.WebControls.TextBox txtOptionName;

        protected global::System.Web.UI.WebControls.Button btnApply;

        protected global::System.Web.UI.WebControls.Button btnRestFilter;

        protected global::System.Web.UI.WebControls.LinkButton lbtnAddAll;

        protected global::System.Web.UI.WebControls.GridView gvSearchOptionList;

        protected Pager pagerOption;
    }
}
