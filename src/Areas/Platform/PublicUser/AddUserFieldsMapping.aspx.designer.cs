namespace EvlaRix.Platform.PublicUser
{
    public partial class AddUserFieldsMapping
    {
        protected global::System.Web.UI.WebControls.DropDownList ddlSourceFields;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvSourceFields;

        protected global::System.Web.UI.WebControls.DropDownList ddlDestinationFields;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvDestinationFields;

        protected global::System.Web.UI.WebControls.DropDownList ddlPrerequisiteFields;

        protected global::System.Web.UI.WebControls.DropDownList ddlPrerequisiteFieldOptions;
    }
}
