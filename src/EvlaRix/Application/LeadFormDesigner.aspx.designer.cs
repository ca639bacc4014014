namespace EvlaRix.Application {
    using System.Web.UI;
    using System.Web.UI.HtmlControls;    
    using System.Web.UI.WebControls;
    
    
    public partial class LeadFormDesigner {
        protected System.Web.UI.ScriptManagerProxy ScriptManagerProxy1;
        
        protected System.Web.UI.WebControls.Label lblHeader;
        
        protected System.Web.UI.WebControls.TextBox txtThanksMsg;
        
        protected System.Web.UI.WebControls.TextBox txtSubject;
        
        protected System.Web.UI.WebControls.TextBox txtBody;
    }
}
