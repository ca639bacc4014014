namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public partial class ArticleTypeAssociatedCategoryListSettings
    {
        protected global::System.Web.UI.WebControls.TextBox articleTypeFileterTextBox;
        protected global::System.Web.UI.WebControls.Button addArticleTypeButton;
        protected global::System.Web.UI.WebControls.HiddenField articleTypeHidden;
        protected global::System.Web.UI.WebControls.ListBox articleTypeListBox;
        protected global::System.Web.UI.WebControls.Button removeArticleTypeButton;
        protected global::System.Web.UI.WebControls.TextBox articleListLandingPageTextBox;
        protected global::System.Web.UI.WebControls.CustomValidator landingPageURLCustomValidator;
        protected global::System.Web.UI.WebControls.HiddenField articleListLandingPageHidden;
        protected global::System.Web.UI.WebControls.TextBox pageSizeTextBox;
        protected global::System.Web.UI.WebControls.HiddenField pageSizeHidden;
        protected global::System.Web.UI.WebControls.CompareValidator pageSizeValidator;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator pageSizeRequiredValidator;
        protected global::System.Web.UI.WebControls.CheckBox displayPagingOnTopCheckBox;
        protected global::System.Web.UI.WebControls.HiddenField displayPagingOnTopHidden;
        protected global::System.Web.UI.WebControls.CheckBox displayPagingOnBottomCheckBox;
        protected global::System.Web.UI.WebControls.HiddenField displayPagingOnBottomHidden;
        protected global::System.Web.UI.WebControls.CheckBox openInNewWindowCheckBox;
        protected global::System.Web.UI.WebControls.HiddenField openInNewWindowHidden;
        protected global::System.Web.UI.WebControls.HiddenField articleTypeListSettingHidden;
    }
}
