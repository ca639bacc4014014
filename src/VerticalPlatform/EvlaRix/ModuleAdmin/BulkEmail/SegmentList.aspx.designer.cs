using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;

namespace EvlaRix.ModuleAdmin.BulkEmail
{
    public partial class SegmentList
    {
        protected DropDownList ddlSegmentType;

        protected TextBox txtSegmentName;

        protected DropDownList campaignStatus;

        protected Button btnApply;

        protected Button btnRestFilter;

        protected HyperLink lnkAddSegment;

        protected HyperLink lnkReSaveSegment;

        protected GridView gvSegmentList;

        protected Pager pagerSegments;
    }
}
