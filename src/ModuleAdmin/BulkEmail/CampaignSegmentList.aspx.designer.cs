namespace EvlaRix.ModuleAdmin.BulkEmail
{
    public partial class CampaignSegmentList
    {
        protected global::System.Web.UI.WebControls.DropDownList ddlSites;

        protected global::System.Web.UI.WebControls.DropDownList ddlSegmentTypes;

        protected global::System.Web.UI.WebControls.DropDownList segmentStatus;

        protected global::System.Web.UI.WebControls.DropDownList ddlSegments;

        protected global::System.Web.UI.WebControls.Button btnAddSegment;

        protected global::System.Web.UI.WebControls.GridView gvSegments;
    }
}
