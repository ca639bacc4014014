namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public partial class VideoPlaylistSettings
    {
        protected global::System.Web.UI.WebControls.CheckBox EnableAutoPlayChkBox;
        protected global::System.Web.UI.WebControls.HiddenField EnableAutoPlayHdn;
        protected global::System.Web.UI.WebControls.TextBox AutoPlayTimeoutTxtBox;
        protected global::System.Web.UI.WebControls.HiddenField AutoPlayTimeoutHdn;
        protected global::System.Web.UI.WebControls.TextBox AutoPlayTextTxtBox;
        protected global::System.Web.UI.WebControls.HiddenField AutoPlayTextHdn;
        protected global::System.Web.UI.WebControls.TextBox PlayerIdTxtBox;
        protected global::System.Web.UI.WebControls.HiddenField PlayerIdHdn;
        protected global::System.Web.UI.WebControls.HiddenField VideoPlayListVideoListHdn;
        protected global::System.Web.UI.WebControls.ListBox VideoListListBox;
        protected global::System.Web.UI.WebControls.Button RemoveVideoBtn;
        protected global::System.Web.UI.WebControls.Button UpVideoBtn;
        protected global::System.Web.UI.WebControls.Button DownVideoBtn;
        protected global::System.Web.UI.WebControls.HiddenField VideoListHdn;
        protected global::System.Web.UI.WebControls.TextBox VideoNameTxtBox;
        protected global::System.Web.UI.WebControls.TextBox VideoIdTxtBox;
        protected global::System.Web.UI.WebControls.TextBox VideoThumbnailLinkTxtBox;
        protected global::System.Web.UI.WebControls.Button VideoAddBtn;
    }
}
