namespace EvlaRix.ModuleAdmin.Category
{
	public partial class AddEditFixedGuidedBrowse
	{
		protected global::System.Web.UI.WebControls.TextBox txtFixedGuidedBrowseName;

		protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvGuidedBrowseName;

		protected global::System.Web.UI.HtmlControls.HtmlTableRow segmentSizeRowDisplay;

		protected global::System.Web.UI.WebControls.Literal ltlSizeLabel;

		protected global::System.Web.UI.WebControls.TextBox txtSegmentSize;

		protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvSegmentSize;

		protected global::System.Web.UI.WebControls.CompareValidator cpvFixedGuidedBrowseSegmentSize;

		protected global::System.Web.UI.WebControls.TextBox txtGuidedBrowsePrefix;

		protected global::System.Web.UI.WebControls.TextBox txtGuidedBrowseSuffix;

		protected global::System.Web.UI.WebControls.TextBox txtGuidedBrowseNamingRule;

		protected global::System.Web.UI.WebControls.TextBox secondaryNamingRuleTxt;

		protected global::System.Web.UI.WebControls.CheckBox chkEnabled;

		protected global::System.Web.UI.WebControls.CheckBox isDynamic;

		protected global::System.Web.UI.WebControls.CheckBox includeInSitemap;

		protected global::System.Web.UI.WebControls.CheckBox excludePrimaryOptions;

		protected global::System.Web.UI.WebControls.Image fgbImg;

		protected global::System.Web.UI.WebControls.FileUpload imageUpload;

		protected global::System.Web.UI.WebControls.CheckBox hasImageCheck;
	}
}
