namespace EvlaRix.ModuleAdmin.Category {
    public partial class SpecificationType {
        protected global::System.Web.UI.WebControls.TextBox txtSpecType;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvSpecificationType;
        protected global::System.Web.UI.WebControls.TextBox txtExpression;
        protected global::System.Web.UI.WebControls.CheckBox chkIsVisible;
        protected global::System.Web.UI.WebControls.CheckBox chkEnabled;
        protected global::System.Web.UI.WebControls.CheckBox chkSearchEnabled;
        protected global::System.Web.UI.WebControls.CheckBox chkExpandedView;
        protected global::System.Web.UI.WebControls.CheckBox chkDisplayEmpty;
        protected global::System.Web.UI.WebControls.CheckBox chkAutoTruncateElasticSearch;
        protected global::System.Web.UI.WebControls.Literal ltlMessage;
        protected global::System.Web.UI.WebControls.HiddenField hdnSpecificationTypeId;
    }
}
