namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public partial class ForumThreadListSettings
    {
        protected global::System.Web.UI.WebControls.DropDownList forumThreadDisplaySettingDropDown;
        protected global::System.Web.UI.WebControls.Button addDisplaySettings;
        protected global::System.Web.UI.WebControls.ListBox forumThreadDisplaySettingList;
        protected global::System.Web.UI.WebControls.Button displaySettingUp;
        protected global::System.Web.UI.WebControls.Button displaySettingDown;
        protected global::System.Web.UI.WebControls.Button displaySettingRemove;
        protected global::System.Web.UI.WebControls.HiddenField displaySettingHidden;
        protected global::System.Web.UI.WebControls.TextBox manualForumThreadListing;
        protected global::System.Web.UI.WebControls.Button addManualForumThreadListing;
        protected global::System.Web.UI.WebControls.ListBox manualForumThreadList;
        protected global::System.Web.UI.WebControls.Button manualForumThreadListingUp;
        protected global::System.Web.UI.WebControls.Button manualForumThreadListingDown;
        protected global::System.Web.UI.WebControls.Button manualForumThreadListingRemove;
        protected global::System.Web.UI.WebControls.HiddenField manualForumThreadListingHidden;
        protected global::System.Web.UI.WebControls.TextBox forumTopicFilter;
        protected global::System.Web.UI.WebControls.Button addForumTopic;
        protected global::System.Web.UI.WebControls.ListBox forumTopicList;
        protected global::System.Web.UI.WebControls.Button removeForumTopic;
        protected global::System.Web.UI.WebControls.HiddenField forumTopicHidden;
        protected global::System.Web.UI.WebControls.TextBox numberOfThreadsPerPage;
        protected global::System.Web.UI.WebControls.HiddenField numberOfThreadsPerPageHidden;
        protected global::System.Web.UI.WebControls.CompareValidator numberOfThreadsPerPageCompareValidator;
        protected global::System.Web.UI.WebControls.TextBox maxNumberOfThreads;
        protected global::System.Web.UI.WebControls.HiddenField maxNumberOfThreadsHidden;
        protected global::System.Web.UI.WebControls.CompareValidator maxNumberOfThreadsCompareValidator;
        protected global::System.Web.UI.WebControls.CheckBox enablePaging;
        protected global::System.Web.UI.WebControls.HiddenField enablePagingHidden;
        protected global::System.Web.UI.WebControls.TextBox titleDisplayLength;
        protected global::System.Web.UI.WebControls.HiddenField titleDisplayLengthHidden;
        protected global::System.Web.UI.WebControls.CompareValidator titleDisplayLengthValidator;
        protected global::System.Web.UI.WebControls.CheckBox hideWhenEmpty;
        protected global::System.Web.UI.WebControls.HiddenField hideWhenEmptyHidden;
        protected global::System.Web.UI.WebControls.CheckBox openInNewWindowCheckBox;
        protected global::System.Web.UI.WebControls.HiddenField openInNewWindowHidden;
        protected global::System.Web.UI.WebControls.DropDownList defaultSort;
        protected global::System.Web.UI.WebControls.DropDownList defaultSortOrder;
        protected global::System.Web.UI.WebControls.HiddenField defaultSortHidden;
        protected global::System.Web.UI.WebControls.DropDownList sortPropertiesDropDown;
        protected global::System.Web.UI.WebControls.Button addSortProperties;
        protected global::System.Web.UI.WebControls.ListBox sortPropertiesList;
        protected global::System.Web.UI.WebControls.Button removeSortProperties;
        protected global::System.Web.UI.WebControls.HiddenField sortPropertiesHidden;
        protected global::EvlaRix.Controls.PopupDialogSmartScroller SmartScroller1;
        protected global::System.Web.UI.WebControls.HiddenField hdnTabIndex;
    }
}
