/*
 * Backs a page for editing the application lead form. On load it reads the fliu query value, where
 * exactly "true" selects the form for logged-in users and anything else the general one. It
 * fetches that form from LeadService, copies its thank-you message, email body and subject into
 * the text boxes, and sets the page title to match. At pre-render it reads the same query value
 * again and registers a startup script that sets client-side globals for the form service URL, the
 * home page URL and the logged-in flag.
 */
using System;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;

namespace EvlaRix.Application
{
    public partial class LeadFormDesigner : PageBase
    {
        /// <summary>
        /// Reports the Content subsystem and the Manage operation to PageBase for this page.
        /// </summary>
        protected override AdminSubsystem Subsystem
        {
            get
            {
                return AdminSubsystem.Content;
            }
        }

        protected override AdminOperation Operation
        {
            get
            {
                return AdminOperation.Manage;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            bool isForLoggedInUser = false;
            // The comparison below is case-sensitive, so fliu=True or fliu=1 leave the flag false.
            string requestedFlu = Request.QueryString["fliu"];
            if (!string.IsNullOrEmpty(requestedFlu))
            {
                if (requestedFlu == "true")
                {
                    isForLoggedInUser = true;
                }
            }

            // get the lead form
            LeadService leadService = ServiceFactory.CreateService<LeadService>();

            LeadForm leadForm = leadService.GetApplicationLeadForm(isForLoggedInUser);

            // When no form is returned the text boxes are left untouched.
            if (leadForm != null)
            {
                txtThanksMsg.Text = leadForm.ThankMsg;
                txtBody.Text = leadForm.EmailBody;
                txtSubject.Text = leadForm.EmailSubject;
            }

            if (isForLoggedInUser)
            {
                Title = "Application lead form for logged-in user";
            }
            else
            {
                Title = "Application lead form";
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            // We need to emit some client IDs
            if (!Page.ClientScript.IsStartupScriptRegistered("SetClientIds"))
            {
                // The flag is rebuilt from the query string rather than shared with OnLoad, and is
                // written as the JavaScript literal true or false.
                string isForLoggedInUser = "false";
                if (Request.QueryString["fliu"] == "true")
                {
                    isForLoggedInUser = "true";
                }
                // The assignments have no var, so they create globals that other scripts on the
                // page can read.
                string setClientIds = "<script>siteId = 0;webServiceUrl = '" + ResolveUrl(Navigation.GetFormServiceUrl()) + "';redirectUrl = '" + ResolveUrl(Navigation.GetHomePageUrl()) + "';isForLoggedInUser = " + isForLoggedInUser + ";</script>";
                Page.ClientScript.RegisterStartupScript(typeof(string), "SetClientIds", setClientIds);
            }
        }
    }
}
