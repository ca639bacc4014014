using VerticalPlatform.Admin.Web.UI;

namespace EvlaRix.ModuleAdmin.Search
{
    public partial class SearchRelevanceList
    {
        protected global::System.Web.UI.WebControls.DropDownList ddlContentType;

        protected global::System.Web.UI.WebControls.TextBox txtSearchProperty;

        protected global::System.Web.UI.WebControls.Button btnSearch;

        protected global::System.Web.UI.WebControls.Button btnReset;

        protected global::System.Web.UI.WebControls.HyperLink lnkAddNewProperty;

        protected global::System.Web.UI.WebControls.GridView gvRelevancyList;

        protected Pager contentPager;
    }
}
