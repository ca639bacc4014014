namespace EvlaRix.ModuleAdmin.Product
{
    public partial class MatrixElementDisplaySelector
    {
        protected global::System.Web.UI.WebControls.DropDownList ddlStatus;
    }
}
