namespace EvlaRix.ModuleAdmin.Articles
{
    public partial class ReviewFormDesigner
    {
        protected global::System.Web.UI.ScriptManagerProxy ScriptManagerProxy1;

        protected global::System.Web.UI.WebControls.Label headerLabel;

        protected global::System.Web.UI.WebControls.HyperLink lnkField;
    }
}
