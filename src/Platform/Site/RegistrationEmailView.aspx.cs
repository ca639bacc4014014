/*
 * Shows the current site's stored registration email template by putting the parameter's value
 * into a placeholder as a literal control. When the parameter is missing or its value is empty, a
 * fixed error snippet is shown instead.
 */
using System;
using System.Web.UI;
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
    public partial class RegistrationEmailView : PageBase
    {
        private SiteService _siteService = ServiceFactory.CreateService<SiteService>();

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
            string RenderedTemplate = string.Empty;
            var rubyScript = _siteService.GetSiteParameter(AdminContext.Current.Site.Id, ParameterType.UserRegistrationEmailRubyScript);
            if (rubyScript != null && (!string.IsNullOrEmpty(rubyScript.ParameterValue)))
            {
                RenderedTemplate = rubyScript.ParameterValue;
            }
            else
            {
                RenderedTemplate = "<h1>Template process error.... !</h1><br/><p>Template Not Found.</p>";
            }
            // Runs on every request, including postbacks, because dynamically added controls are
            // not kept between requests. The text is written out as stored, so the template's
            // markup renders as page content.
            emailTemplatePlaceholder.Controls.Add(new LiteralControl(RenderedTemplate));
        }
    }
}
