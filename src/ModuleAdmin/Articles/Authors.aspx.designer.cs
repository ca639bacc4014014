namespace EvlaRix.ModuleAdmin.Articles
{
    public partial class Authors
    {
        protected global::System.Web.UI.WebControls.DropDownList ddlTitle;

        protected global::System.Web.UI.WebControls.TextBox txtFirstName;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvFirstName;

        protected global::System.Web.UI.WebControls.TextBox txtLastName;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvLastName;

        protected global::System.Web.UI.WebControls.TextBox txtEmail;

        protected global::System.Web.UI.WebControls.CustomValidator emailAddressValidator;

        protected global::System.Web.UI.WebControls.DropDownList ddlCountry;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvCountry;

        protected global::System.Web.UI.WebControls.TextBox txtOrganization;

        protected global::System.Web.UI.WebControls.DropDownList posiotnDropdown;

        protected global::System.Web.UI.WebControls.TextBox txtPosition;

        protected global::System.Web.UI.WebControls.TextBox txtDepartment;

        protected global::System.Web.UI.WebControls.TextBox txtDegree;

        protected global::System.Web.UI.WebControls.TextBox txtSpeakerTitle;

        protected global::System.Web.UI.WebControls.DropDownList ddlAuthorType;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl fixedUrlRow;

        protected global::System.Web.UI.WebControls.TextBox txtFixedUrl;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvFixedUrl;

        protected global::System.Web.UI.WebControls.RegularExpressionValidator revFixedUrl;

        protected global::System.Web.UI.WebControls.TextBox txtProfileHtml;

        protected global::System.Web.UI.WebControls.CheckBox chkHasImage;

        protected global::System.Web.UI.WebControls.FileUpload fuImage;

        protected global::System.Web.UI.WebControls.HiddenField hdnHasImage;

        protected global::System.Web.UI.WebControls.CheckBox chkResizeImage;

        protected global::System.Web.UI.WebControls.Image imgAuthor;

        protected global::System.Web.UI.WebControls.CheckBox chkEnabled;

        protected global::System.Web.UI.WebControls.HiddenField duplicateAuthor;
    }
}
