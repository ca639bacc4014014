namespace EvlaRix.Platform.Task
{
	public partial class DisableCategoryHierarchySettings
	{
		protected global::System.Web.UI.HtmlControls.HtmlTextArea leafCategoryIdsList;

		protected global::System.Web.UI.WebControls.RegularExpressionValidator leafCategoryIdsListValidator;
	}
}
