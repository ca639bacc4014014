namespace EvlaRix.Platform.Advertisement
{
    public partial class AdvertisementType
    {
        protected global::System.Web.UI.WebControls.Label lblHeader;

        protected global::System.Web.UI.WebControls.HyperLink lnkAddAdType;

        protected global::System.Web.UI.UpdateProgress UpdateProgress1;

        protected global::System.Web.UI.WebControls.GridView gvAdType;
    }
}
