namespace EvlaRix.ModuleAdmin.Product
{
    public partial class AddEditProductDisplayStatus
    {
        protected global::System.Web.UI.WebControls.TextBox txtStartDate;

        protected global::System.Web.UI.WebControls.TextBox txtEndDate;

        protected global::System.Web.UI.WebControls.DropDownList ddlNewRank;

        protected global::System.Web.UI.WebControls.TextBox txtSearchRank;

        protected global::System.Web.UI.WebControls.RangeValidator RangeValidator1;
    }
}
