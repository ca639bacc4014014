namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public partial class StickyHeaderSettings
    {
        protected global::System.Web.UI.WebControls.DropDownList contentTypeList;
        protected global::System.Web.UI.WebControls.HiddenField contentTypeHidden;
        protected global::System.Web.UI.WebControls.TextBox backToToLinkText;
        protected global::System.Web.UI.WebControls.HiddenField backToToLinkTextHiddenField;
        protected global::System.Web.UI.WebControls.DropDownList thumbnailSizeDropdown;
        protected global::System.Web.UI.WebControls.HiddenField thumbnailSizeHidden;
        protected global::System.Web.UI.WebControls.CheckBox enableLeadFormPopupChk;
        protected global::System.Web.UI.WebControls.HiddenField enableLeadFormPopupHdn;
    }
}
