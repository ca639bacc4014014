namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public partial class VendorDetailSettings
    {
        protected global::System.Web.UI.WebControls.CheckBox chkDisplayCountryName;
        protected global::System.Web.UI.WebControls.HiddenField hdnDisplayCountryName;
        protected global::System.Web.UI.WebControls.CheckBox DisplayAllContactDetails;
        protected global::System.Web.UI.WebControls.HiddenField hdnDisplayAllContactDetails;
        protected global::System.Web.UI.WebControls.CheckBox DisplayProductCategories;
        protected global::System.Web.UI.WebControls.HiddenField hdnDisplayProductCategories;
        protected global::System.Web.UI.WebControls.TextBox FacebookLinkText;
        protected global::System.Web.UI.WebControls.HiddenField HiddenFacebookLinkText;
        protected global::System.Web.UI.WebControls.TextBox TwitterLinkText;
        protected global::System.Web.UI.WebControls.HiddenField HiddenTwitterLinkText;
        protected global::System.Web.UI.WebControls.TextBox LinkedInLinkText;
        protected global::System.Web.UI.WebControls.HiddenField HiddenLinkedInLinkText;
        protected global::System.Web.UI.WebControls.TextBox YouTubeLinkText;
        protected global::System.Web.UI.WebControls.HiddenField HiddenYouTubeLinkText;
        protected global::System.Web.UI.WebControls.TextBox GooglePlusLinkText;
        protected global::System.Web.UI.WebControls.HiddenField HiddenGooglePlusLinkText;
    }
}
