namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public partial class OasAdvertisementSettings
    {
        protected global::System.Web.UI.WebControls.Literal ltlPosition;
        protected global::System.Web.UI.WebControls.TextBox txtPosition;
        protected global::System.Web.UI.WebControls.HiddenField hdnPosition;
    }
}
