namespace EvlaRix.ModuleAdmin.Category
{
    public partial class SpecificationControl
    {
        protected global::System.Web.UI.WebControls.HyperLink lnkAddSpecType;

        protected global::System.Web.UI.WebControls.HyperLink lnkAddNewSpecType;

        protected global::System.Web.UI.WebControls.GridView gvSpecTypeList;
    }
}
