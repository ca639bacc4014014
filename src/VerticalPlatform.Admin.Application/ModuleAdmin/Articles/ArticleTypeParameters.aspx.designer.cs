namespace EvlaRix.ModuleAdmin.Articles
{
	public partial class ArticleTypeParameters
	{
		protected global::System.Web.UI.HtmlControls.HtmlTable tblArticleTypeParameters;
		protected global::System.Web.UI.WebControls.CheckBox chkArticleCommentsEnabled;
		protected global::System.Web.UI.WebControls.CheckBox chkRegistrationRequiredToComment;
		protected global::System.Web.UI.WebControls.CheckBox chkArticleCommentsAddInline;
		protected global::System.Web.UI.WebControls.CheckBox chkArticleCommentsInline;
		protected global::System.Web.UI.WebControls.CheckBox chkArticleRatingEnabled;
		protected global::System.Web.UI.WebControls.CheckBox chkRegistrationRequiredToRate;
		protected global::System.Web.UI.WebControls.CheckBox chkArticleShortTitleEnabled;
		protected global::System.Web.UI.WebControls.CheckBox chkArticleToolsEnabled;
		protected global::System.Web.UI.WebControls.CheckBox chkDisplayDatePublished;
		protected global::System.Web.UI.WebControls.CheckBox chkSynopsis;
		protected global::System.Web.UI.WebControls.CheckBox enableAutoPlayingVideoArticlesCheckBox;
		protected global::System.Web.UI.WebControls.CheckBox enableNoFollowInTextResource;
		protected global::System.Web.UI.WebControls.TextBox txtUrlPrefix;
		protected global::System.Web.UI.WebControls.RegularExpressionValidator revURLPrefix;
		protected global::System.Web.UI.WebControls.CheckBoxList chklCustomProperties;
		protected global::System.Web.UI.WebControls.DropDownList ddlAuthorDisplaySetting;
		protected global::System.Web.UI.WebControls.Button btnAddDisplaySettings;
		protected global::System.Web.UI.WebControls.ListBox lstAuthorDisplaySetting;
		protected global::System.Web.UI.WebControls.Button btnMoveUp;
		protected global::System.Web.UI.WebControls.Button btnMoveDown;
		protected global::System.Web.UI.WebControls.Button btnRemove;
		protected global::System.Web.UI.WebControls.TextBox txtFixedProducts;
		protected global::System.Web.UI.WebControls.Button btnAddFixedProduct;
		protected global::System.Web.UI.WebControls.ListBox lstFixedProducts;
		protected global::System.Web.UI.WebControls.Button btnFixedProductUp;
		protected global::System.Web.UI.WebControls.Button btnFixedProductDown;
		protected global::System.Web.UI.WebControls.Button btnFixedProductRemove;
		protected global::System.Web.UI.WebControls.TextBox articleCaptionText;
		protected global::System.Web.UI.WebControls.CheckBox enabledClickThroughsCheckBox;
		protected global::System.Web.UI.WebControls.DropDownList clickthroughTypesDropDown;
		protected global::System.Web.UI.WebControls.HiddenField hdnArticleTypeId;
		protected global::System.Web.UI.WebControls.Button btnSave;
	}
}
