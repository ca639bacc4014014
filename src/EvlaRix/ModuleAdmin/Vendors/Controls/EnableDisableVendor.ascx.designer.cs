namespace EvlaRix.ModuleAdmin.Vendors
{
    public partial class EnableDisableVendor
    {
        protected global::System.Web.UI.WebControls.RadioButtonList rblEnableDisableVendor;

        protected global::System.Web.UI.WebControls.Literal ltlDisableChildInfo;
    }
}
