using VerticalPlatform.Admin.Web.UI;

namespace EvlaRix.ModuleAdmin.ReviewType
{
    public partial class ReviewTypeList
    {
        protected global::System.Web.UI.WebControls.HyperLink addReviewTypeHyperLink;

        protected global::System.Web.UI.WebControls.GridView gvReviewType;

        protected Pager reviewTypePager;
    }
}
