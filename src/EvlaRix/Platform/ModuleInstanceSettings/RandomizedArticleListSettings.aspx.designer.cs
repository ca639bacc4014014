namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public partial class RandomizedArticleListSettings
    {
        protected global::System.Web.UI.WebControls.DropDownList ddlArticleListDisplaySetting;

        protected global::System.Web.UI.WebControls.Button btnAddDisplaySettings;

        protected global::System.Web.UI.WebControls.ListBox lstArticleListDisplaySetting;

        protected global::System.Web.UI.WebControls.Button btnMoveUp;

        protected global::System.Web.UI.WebControls.Button btnMoveDown;

        protected global::System.Web.UI.WebControls.Button btnRemove;

        protected global::System.Web.UI.WebControls.HiddenField hdnArticleDisplaySettingsValue;

        protected global::System.Web.UI.WebControls.TextBox txtNumberOfArticles;

        protected global::System.Web.UI.WebControls.HiddenField hdnNumberOfArticles;

        protected global::System.Web.UI.WebControls.CompareValidator cpvNumberOfArticles;

        protected global::System.Web.UI.WebControls.TextBox txtMaxRandomNumber;

        protected global::System.Web.UI.WebControls.HiddenField hdnMaxRandomNumber;

        protected global::System.Web.UI.WebControls.CompareValidator cpvMaxRandomNumber;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl liTotalNoOfSlots;

        protected global::System.Web.UI.WebControls.TextBox txtMinRandomNumber;

        protected global::System.Web.UI.WebControls.HiddenField hdnMinRandomNumber;

        protected global::System.Web.UI.WebControls.CompareValidator cpvMinRandomNumber;

        protected global::System.Web.UI.WebControls.TextBox txtSynopsisLength;

        protected global::System.Web.UI.WebControls.HiddenField hdnSynopsisLength;

        protected global::System.Web.UI.WebControls.CompareValidator cmpvSynopsisLength;

        protected global::System.Web.UI.WebControls.DropDownList ddlThumbSize;

        protected global::System.Web.UI.WebControls.HiddenField hdnThumbSize;

        protected global::EvlaRix.Controls.PopupDialogSmartScroller SmartScroller1;
    }
}
