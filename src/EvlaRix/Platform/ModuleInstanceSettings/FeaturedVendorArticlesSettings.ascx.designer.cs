namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public partial class FeaturedVendorArticlesSettings
    {
        protected global::System.Web.UI.WebControls.DropDownList articleListDisplaySetting;
        protected global::System.Web.UI.WebControls.Button addDisplaySettings;
        protected global::System.Web.UI.WebControls.ListBox articleListDisplaySettingList;
        protected global::System.Web.UI.WebControls.Button moveUp;
        protected global::System.Web.UI.WebControls.Button moveDown;
        protected global::System.Web.UI.WebControls.Button remove;
        protected global::System.Web.UI.WebControls.HiddenField articleDisplaySettingsHidden;
        protected global::System.Web.UI.WebControls.TextBox articleTypeFilter;
        protected global::System.Web.UI.WebControls.Button addArticleType;
        protected global::System.Web.UI.WebControls.ListBox articleTypeList;
        protected global::System.Web.UI.WebControls.Button removeArticleType;
        protected global::System.Web.UI.WebControls.HiddenField articleTypeListHidden;
        protected global::System.Web.UI.WebControls.DropDownList thumbImageSizeList;
        protected global::System.Web.UI.WebControls.HiddenField thumbSizeHidden;
        protected global::System.Web.UI.WebControls.TextBox pageSizeText;
        protected global::System.Web.UI.WebControls.HiddenField pageSizeTextHidden;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator pageSizeTextValidator;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator pageSizeTextRequiredField;
        protected global::System.Web.UI.WebControls.TextBox synopsisLengthText;
        protected global::System.Web.UI.WebControls.HiddenField synopsisLengthHidden;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator synopsisLengthValidator;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator synopsisLengthRequiredValidator;
        protected global::System.Web.UI.WebControls.CheckBox useShortTitle;
        protected global::System.Web.UI.WebControls.HiddenField useShortTitleHidden;
        protected global::System.Web.UI.WebControls.CheckBox hideWhenEmpty;
        protected global::System.Web.UI.WebControls.HiddenField hideWhenEmptyHidden;
    }
}
