namespace EvlaRix.Controls {
    using System.Web.UI;
    using System.Web.UI.HtmlControls;    
    using System.Web.UI.WebControls;
    
    
    public partial class MetadataControl {
        protected System.Web.UI.WebControls.TextBox txtTitle;
        
        protected System.Web.UI.WebControls.TextBox txtKeywords;
        
        protected System.Web.UI.WebControls.RegularExpressionValidator revKeywords;
        
        protected System.Web.UI.WebControls.TextBox txtDescription;
        
        protected System.Web.UI.HtmlControls.HtmlGenericControl dvCustomTags;
        
        protected System.Web.UI.WebControls.DropDownList ddlRobots;
        
        protected System.Web.UI.WebControls.CheckBoxList checkBoxListPageNames;
    }
}
