namespace EvlaRix.ModuleAdmin.Category
{
    public partial class GuidedBrowseControl
    {
        protected global::System.Web.UI.WebControls.HyperLink lnkAddGuidedBrowse;

        protected global::System.Web.UI.WebControls.Repeater rptGuidedBrowse;
    }
}
