namespace EvlaRix.ModuleAdmin
{
    public partial class MatrixElementDisplaySelector
    {
        protected global::System.Web.UI.WebControls.DropDownList ddlStatus;
    }
}
