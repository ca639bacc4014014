namespace EvlaRix.ModuleAdmin.Articles
{
    public partial class AuthorList
    {
        protected System.Web.UI.WebControls.Label lblHeader;
        protected System.Web.UI.WebControls.TextBox txtAuthorId;
        protected System.Web.UI.WebControls.CompareValidator cvAuthorId;
        protected System.Web.UI.WebControls.TextBox txtFirstName;
        protected System.Web.UI.WebControls.TextBox txtLastName;
        protected System.Web.UI.WebControls.Button btnFilter;
        protected System.Web.UI.WebControls.Button btnReset;
        protected System.Web.UI.WebControls.HyperLink lnkAddAuthor;
        protected System.Web.UI.WebControls.GridView gvAuthorList;
        protected Pager pgrAuthor;
        protected System.Web.UI.WebControls.HiddenField hdnAuthorId;
    }
}
