namespace EvlaRix.Rapid
{
	public partial class PublicLeadForm
	{
		protected global::System.Web.UI.HtmlControls.HtmlForm form1;

		protected global::System.Web.UI.WebControls.PlaceHolder phContent;
	}
}
