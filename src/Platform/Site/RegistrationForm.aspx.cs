namespace EvlaRix.Platform.Site
{
    using System;
    using VerticalPlatform.Admin.Web;
    using VerticalPlatform.Admin.Web.UI;
    using VerticalPlatform.Core.Data.Entities;
    using VerticalPlatform.Core.Data.Entities.Parameters;
    using VerticalPlatform.Core.Services;

    /// <summary>
    /// Page code behind for RegistrationForm.aspx
    /// </summary>
    public partial class RegistrationForm : PageBase
    {
        /// <summary>
        /// True if this is an application form, if false, this is a site form.
        /// </summary>
        private bool _isApplicationRegistrationForm;

        /// <summary>
        /// Catch the OnInit event so we can determine if this is an application form or a form
        /// for a specific site.
        /// </summary>
        /// <param name="e">ELement arguments.</param>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // check the application parameter
            if (!string.IsNullOrEmpty(this.Request.QueryString["app"]))
            {
                // this means this is application form setting
                this._isApplicationRegistrationForm = true;
            }
        }
        /// <summary>
        /// Handle the page load event
        /// </summary>
        /// <param name="e">Element arguments</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Any non-empty app query value selects application mode; the value itself is not
            // read.
            if (this._isApplicationRegistrationForm)
            {
                // hide stuff that doesn't fit the  application registration form
                this.lnkField.Visible = false;
                this.btnImport.Visible = false;
                this.registrationFormConfirmationDiv.Visible = false;
            }
        }

        /// <summary>
        /// Trap the OnPreRender event
        /// </summary>
        /// <param name="e">Element arguments</param>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            // set the page title
            int siteId = 0;

            // siteId stays 0 for the application form. The current site is read only for a site
            // form.
            if (this._isApplicationRegistrationForm)
            {
                this.Title = "Application registration form";
            }
            else
            {
                this.Title = "Site registration form";

                // get the site id
                siteId = AdminContext.Current.Site.Id;
            }

            if (!this.Page.ClientScript.IsStartupScriptRegistered("SetClientIds"))
            {
                // Sets script globals. ToString("d") writes the enum's number rather than its
                // name. The bool is lower-cased because .NET gives "True" or "False", while script
                // needs true or false.
                string script = "<script>siteId = " + siteId.ToString()
                    + ";fieldContentTypeId = " + VerticalPlatform.Core.Data.Entities.ContentType.Registration.ToString("d") + ";"
                    + "webServiceUrl = '" + this.ResolveUrl(Navigation.GetFormServiceUrl())
                    + "';redirectUrl = '" + this.ResolveUrl(Navigation.GetHomePageUrl()) + "';"
                    + "applicationForm = " + this._isApplicationRegistrationForm.ToString().ToLowerInvariant() + ";</script>";

                this.Page.ClientScript.RegisterStartupScript(typeof(string), "SetClientIds", script);
            }

            // The add-field link is set on the first request only.
            if (!IsPostBack)
            {
                // set address for adding registartion form fields
                this.lnkField.NavigateUrl = Navigation.GetFieldDesignerUrl(VerticalPlatform.Core.Data.Entities.ContentType.Registration, VerticalPlatform.Core.Data.Entities.ContentType.Mailinglist, 0, 0);
                this.lnkField.ToolTip = "Add new user fields.";
            }
        }


        /// <summary>
        /// Gets the applicable AdminSubsystem for this page.
        /// </summary>
        protected override AdminSubsystem Subsystem
        {
            get { return AdminSubsystem.Registration; }
        }

        /// <summary>
        /// Gets the applicable AdminOperation level for this page.
        /// </summary>
        protected override AdminOperation Operation
        {
            get { return AdminOperation.Read; }
        }

        /// <summary>
        /// When the user clicks the import button, import this companies design to the site,
        /// so that they can make modifications specific to the site.
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">EventArgs arguments</param>
        protected void btnImport_Click(object sender, EventArgs e)
        {
            ApplicationService applicationService = ServiceFactory.CreateService<ApplicationService>();
            ApplicationSetting setting = applicationService.GetApplicationSetting(
                "ApplicationRegistrationFormDefinition");

            // A missing or empty application setting saves nothing and shows an error.
            if (setting != null && !string.IsNullOrEmpty(setting.Value))
            {
                // got it, save this layout as a site parameter
                SiteService siteService = ServiceFactory.CreateService<SiteService>();
                var parameter = siteService.GetSiteParameter(AdminContext.Current.Site.Id, ParameterType.ApplicationRegistrationFormDefinition);

                // The first import creates the site parameter; later imports overwrite its value.
                if (parameter == null)
                {
                    // create it
                    parameter = new SiteParameter();
                    parameter.SiteId = AdminContext.Current.Site.Id;
                    parameter.ParameterType = ParameterType.ApplicationRegistrationFormDefinition;
                    parameter.Enabled = true;
                }

                // Copies the application definition as it stands now. Later changes to it reach
                // the site only by importing again.
                parameter.ParameterValue = setting.Value;

                // save it
                siteService.SaveSiteParameter(parameter);
                this.ltlMessage.Text = "<div class=\"message\">Application registration form imported to site successfully</div>";
            }
            else
            {
                this.ltlMessage.Text = "<div class=\"error\">Application registration form not defined.</div>";
            }
        }
        protected System.Web.UI.ScriptManagerProxy ScriptManagerProxy1;
        protected System.Web.UI.HtmlControls.HtmlGenericControl registrationFormConfirmationDiv;
        protected System.Web.UI.WebControls.LinkButton viewConfirmationTemplate;
        protected System.Web.UI.WebControls.HyperLink editConfirmationTemplate;
        protected System.Web.UI.WebControls.HyperLink lnkField;
        protected System.Web.UI.WebControls.Button btnImport;
        protected System.Web.UI.WebControls.Literal ltlMessage;
    }
}
