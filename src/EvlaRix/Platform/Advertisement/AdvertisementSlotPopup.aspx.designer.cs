namespace EvlaRix.Platform.Advertisement
{
    public partial class AdvertisementSlotPopup
    {
        protected global::System.Web.UI.WebControls.DropDownList ddlVendor;

        protected global::System.Web.UI.WebControls.TextBox txtDescription;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;

        protected global::System.Web.UI.WebControls.TextBox txtUrl;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;

        protected global::System.Web.UI.WebControls.RegularExpressionValidator revUrl;

        protected global::System.Web.UI.WebControls.TextBox txtStartDate;

        protected global::System.Web.UI.WebControls.Image imgStartDate;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator3;

        protected global::System.Web.UI.WebControls.TextBox txtEndDate;

        protected global::System.Web.UI.WebControls.Image imgEndDate;

        protected global::System.Web.UI.WebControls.Image imgClearEndDate;

        protected global::System.Web.UI.WebControls.TextBox txtImpressionTarget;

        protected global::System.Web.UI.WebControls.RegularExpressionValidator revIntegerValidator;

        protected global::System.Web.UI.WebControls.CheckBox chkEnable;

        protected global::System.Web.UI.WebControls.HiddenField hdnAdSlotId;

        protected global::System.Web.UI.WebControls.HiddenField hdnUrlId;
    }
}
