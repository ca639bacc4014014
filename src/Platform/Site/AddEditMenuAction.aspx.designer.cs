namespace EvlaRix.Platform.Site
{
    public partial class AddEditMenuAction
    {
        protected global::System.Web.UI.WebControls.DropDownList menuActionTypeList;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvMenuActionType;

        protected global::System.Web.UI.WebControls.TextBox menuActionText;

        protected global::System.Web.UI.WebControls.TextBox cssClassCustomText;

        protected global::System.Web.UI.WebControls.CheckBox enabledCheckbox;
    }
}
