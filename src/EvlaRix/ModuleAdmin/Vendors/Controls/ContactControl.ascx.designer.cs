namespace EvlaRix.ModuleAdmin.Vendors
{
    public partial class ContactControl
    {
        protected global::System.Web.UI.WebControls.HyperLink lnkAddContact;

        protected global::System.Web.UI.WebControls.GridView gvContact;
    }
}
