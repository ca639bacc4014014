namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public partial class UserProfileSettings
    {
        protected global::System.Web.UI.WebControls.DropDownList ddlUserFields;
        protected global::System.Web.UI.WebControls.HiddenField hdnUserFieldsSettingId;
        protected global::System.Web.UI.WebControls.Button btnAddUserField;
        protected global::System.Web.UI.WebControls.ListBox lbUserFields;
        protected global::System.Web.UI.WebControls.Button btnDeleteUserField;
    }
}
