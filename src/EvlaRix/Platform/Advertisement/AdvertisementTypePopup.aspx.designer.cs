namespace EvlaRix.Platform.Advertisement
{
    public partial class AdvertisementTypePopup
    {
        protected global::System.Web.UI.WebControls.TextBox txtAdTypeName;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvAdType;

        protected global::System.Web.UI.WebControls.TextBox txtWidth;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvWidth;

        protected global::System.Web.UI.WebControls.RegularExpressionValidator revWidth;

        protected global::System.Web.UI.WebControls.TextBox txtHeight;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvHeight;

        protected global::System.Web.UI.WebControls.RegularExpressionValidator revHeight;

        protected global::System.Web.UI.WebControls.CheckBox chkEnabled;

        protected global::System.Web.UI.WebControls.Label lblInformation;

        protected global::System.Web.UI.WebControls.HiddenField hdnAdTypeId;
    }
}
