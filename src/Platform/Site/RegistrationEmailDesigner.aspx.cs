/*
 * Edits the current site's user registration email template, stored as a site parameter of type
 * UserRegistrationEmailRubyScript. The first load shows the stored text. Save checks the text with
 * StringHelper.ValidateRubyScript and for emptiness, creates the parameter if the site has none,
 * saves it and redirects to the registration form designer. Cancel redirects there without saving.
 */
using System;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Data.Entities.Parameters;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;

namespace EvlaRix.Platform.Site
{
    public partial class RegistrationEmailDesigner : PageBase
    {
        private SiteService _siteService = ServiceFactory.CreateService<SiteService>();
        private SiteParameter _emailTemplateParameter;

        /// <summary>
        /// Fetches the parameter once and reuses it for the rest of the request. A null result is
        /// not cached, so each access while it is null calls the service again.
        /// </summary>
        private SiteParameter EmailTemplate
        {
            get
            {
                if (_emailTemplateParameter == null)
                {
                    _emailTemplateParameter = _siteService.GetSiteParameter(AdminContext.Current.Site.Id, ParameterType.UserRegistrationEmailRubyScript);
                }

                return _emailTemplateParameter;
            }

            set
            {
                _emailTemplateParameter = value;
            }
        }

        protected override AdminSubsystem Subsystem
        {
            get { return AdminSubsystem.Sites; }
        }

        protected override AdminOperation Operation
        {
            get { return AdminOperation.View; }
        }

        protected override void OnLoad(EventArgs e)
        {
            // Filled only on first load, so text posted back on save is not overwritten by the
            // stored value.
            if (!IsPostBack)
            {
                if (EmailTemplate != null && (!string.IsNullOrEmpty(EmailTemplate.ParameterValue)))
                {
                    emailTemplate.Text = EmailTemplate.ParameterValue;
                }
            }
        }

        protected void saveButton_OnClick(object sender, EventArgs e)
        {
            // The script check runs before the empty check, so empty text reaches the empty-text
            // message only if ValidateRubyScript accepts it.
            if (StringHelper.ValidateRubyScript(emailTemplate.Text) == false)
            {
                NotifyHelper.SetMessage("Error in ruby script.", "error");
                return;
            }

            if (string.IsNullOrEmpty(emailTemplate.Text))
            {
                NotifyHelper.SetMessage("Email template cannot be empty.", "error");
                return;
            }

            if (EmailTemplate == null)
            {
                // Assigned through the setter, so the following EmailTemplate accesses use this
                // new object instead of querying the service again.
                EmailTemplate = new SiteParameter()
                {
                    SiteId = AdminContext.Current.Site.Id,
                    Enabled = true
                };
                EmailTemplate.ParameterType = ParameterType.UserRegistrationEmailRubyScript;
            }

            EmailTemplate.ParameterValue = emailTemplate.Text;
            _siteService.SaveSiteParameter(EmailTemplate);

            NotifyHelper.SetMessage("Email Template Successfully Saved.", "ok");

            // Response.Redirect ends this request, so nothing after a successful save runs on this
            // page.
            Response.Redirect(Navigation.GetUserRegistrationFormDesignerUrl());
        }

        protected void cancelButton_OnClick(object sender, EventArgs e)
        {
            Response.Redirect(Navigation.GetUserRegistrationFormDesignerUrl());
        }
    }
}
