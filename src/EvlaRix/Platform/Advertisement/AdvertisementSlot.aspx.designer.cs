namespace EvlaRix.Platform.Advertisement
{
    public partial class AdvertisementSlot
    {
        protected global::System.Web.UI.WebControls.Label lblHeader;

        protected global::System.Web.UI.WebControls.HyperLink lnkAddNew;

        protected global::System.Web.UI.UpdateProgress UpdateProgress1;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl AdSlotContent;

        protected global::System.Web.UI.WebControls.Label lblAdvertisementType;

        protected global::System.Web.UI.WebControls.DropDownList ddlAdvertisementType;

        protected global::System.Web.UI.WebControls.GridView gvAdSlot;

        protected global::System.Web.UI.WebControls.HiddenField hdnAdSlotId;

        protected global::System.Web.UI.WebControls.HiddenField hdnUrlId;
    }
}
