namespace EvlaRix.ModuleAdmin.Content
{
    public partial class ContentParameterSetting
    {
        protected global::System.Web.UI.WebControls.GridView gvListItems;
    }
}
