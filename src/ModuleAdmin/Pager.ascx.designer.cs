namespace EvlaRix.ModuleAdmin
{
    public partial class Pager
    {
        protected global::System.Web.UI.WebControls.Panel pnlPager;

        protected global::System.Web.UI.WebControls.PlaceHolder phPager;
    }
}
