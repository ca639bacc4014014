/*
 * Looks up a lead form by the lfid query value and writes its confirmation e-mail template into
 * the phView placeholder, or an HTML error fragment when the id, the form or the template is
 * missing. The work runs in OnLoad and adds a new Literal on every request.
 */
using System;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;

namespace EvlaRix.Platform.Site
{
    /// <summary>
    /// This page is used to format the layout of
    /// the Lead Email in Articles, Products and Home
    /// Sections.
    /// </summary>
    public partial class LeadEmailTemplateView : PageBase
    {
        private LeadService _leadService = ServiceFactory.CreateService<LeadService>();

        #region Properties

        /// <summary>
        /// Get endpoint information.
        /// </summary>
        protected override AdminSubsystem Subsystem
        {
            get { return AdminSubsystem.web_form_management; }
        }

        /// <summary>
        /// Get access rights.
        /// </summary>
        protected override AdminOperation Operation
        {
            get { return AdminOperation.ShowSelect; }
        }

        #endregion

        #region Overriden Methods        

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // There is no IsPostBack check, so the view is rebuilt on every request, postbacks
            // included. Dynamically added controls are not recreated by ASP.NET, so they must be
            // added again each time.
            RenderEmailTemplateView();
        }

        #endregion        

        #region Placeholder Methods

        /// <summary>
        /// Renders the message body.
        /// </summary>
        private void RenderEmailTemplateView()
        {
            string emailBody = string.Empty;

            int leadFormId;

            // All three conditions must hold. A missing, non-numeric, zero or negative lfid, such
            // as "0" or "abc", falls through to the "add a form first" message.
            if (!string.IsNullOrEmpty(Request.QueryString["lfid"])
                    && int.TryParse(Request.QueryString["lfid"], out leadFormId)
                    && leadFormId > 0)
            {
                LeadForm currentForm = _leadService.GetLeadForm(leadFormId);

                if (currentForm != null)
                {                   
                    // A null or empty template gives the "not found" message rather than an empty
                    // view.
                    if (!string.IsNullOrEmpty(currentForm.ConfirmationEmailTemplate))
                    {
                        emailBody = currentForm.ConfirmationEmailTemplate;
                    }
                    else
                    {
                        emailBody = ProcessErrorString("E-mail Template Not Found.");
                    }                    
                }
                else
                {
                    emailBody = ProcessErrorString("Invalid Lead Form.");
                }
            }
            else
            {
                emailBody = ProcessErrorString("Please Add a Form for the Lead Type First.");
            }

            // The Literal outputs its Text without HTML encoding here, so both the stored template
            // and the error fragments render as markup.
            Literal literal = new Literal();
            literal.Text = emailBody;
            phView.Controls.Add(literal);
        }

        /// <summary>
        /// Processes an error string.
        /// </summary>
        /// <param name="errorMessage">The error message.</param>
        /// <returns>Error tag.</returns>
        private string ProcessErrorString(string errorMessage)
        {
            // For example, "Invalid Lead Form." becomes "<h1>Template process error....
            // !</h1><br/><p>Invalid Lead Form.</p>".
            return "<h1>Template process error.... !</h1><br/><p>" + errorMessage + "</p>";
        }

        #endregion
    }
}
