namespace EvlaRix.ModuleAdmin.Product
{
    public partial class ContentToContentSetting
    {
        /// <summary>
        /// Setting controls place holder.
        /// </summary>
        protected global::System.Web.UI.WebControls.PlaceHolder phSetting;
    }
}
