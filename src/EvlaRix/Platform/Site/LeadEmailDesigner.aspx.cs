using System;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;

namespace EvlaRix.Platform.Site
{
    /// <summary>
    /// This page is used to format the layout of
    /// the Lead Email in Articles, Products and Home
    /// Sections.
    /// </summary>
    public partial class LeadEmailDesigner : PageBase
    {
        private LeadService _leadService = ServiceFactory.CreateService<LeadService>();

        /// <summary>
        /// Variable to contain the title of the page.
        /// </summary>
        private string _title;

        /// <summary>
        /// The current lead form object.
        /// </summary>
        private LeadForm _leadForm;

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

        /// <summary>
        /// Loads the lead form given by the query string.
        /// </summary>
        private void LoadQueryStringParameters()
        {          
            //Check if a lead form id is provided.
            if (!string.IsNullOrEmpty(Request.QueryString["lfid"]))
            {
                int leadFormId;
                if (int.TryParse(Request.QueryString["lfid"], out leadFormId))
                {
                    _leadForm = _leadService.GetLeadForm(leadFormId);
                }
            }
        }       
      
        /// <summary>
        /// Event handler for the save button click event.
        /// </summary>
        /// <param name="sender">The event sender object.</param>
        /// <param name="e">The event argument object.</param>
        protected void saveButton_Click(object sender, EventArgs e)
        {
            if (_leadForm != null && AdminContext.IsAuthorized(Subsystem, AdminOperation.ShowEdit))
            {
                //Check if a valid design is provided.
                if (string.IsNullOrEmpty(emailTemplate.Text))
                {
                    NotifyHelper.SetMessage("Email template cannot be empty.", "error");
                    return;
                }
                else if (!StringHelper.ValidateRubyScript(emailTemplate.Text))
                {
                    NotifyHelper.SetMessage("Error in ruby script.", "error");
                    return;
                }              

                //Update the lead form with the new template.
                _leadForm.ConfirmationEmailTemplate = emailTemplate.Text;

                //Save the lead form.
                _leadService.SaveLeadForm(_leadForm);

                LeadForm lForm = _leadService.GetLeadForm(_leadForm.ActionId.Value,
                    (ContentType)_leadForm.ContentTypeId, _leadForm.ContentId.Value, !_leadForm.IsForLoggedInUser);
                if (lForm != null)
                {
                    lForm.ConfirmationEmailTemplate = emailTemplate.Text;

                    //Save the lead form.
                    _leadService.SaveLeadForm(lForm);
                }

                //Notify the user.
                NotifyHelper.SetMessage("Email Template Successfully Saved.", "ok");

                //Return to the Lead Types Page
                Response.Redirect(GetLeadTypePageUrl((ContentType)_leadForm.ContentTypeId.Value, _leadForm.ContentId.Value));

            }          
        }

        /// <summary>
        /// Handles cancel action.
        /// </summary>
        /// <param name="sender">The event sender object.</param>
        /// <param name="e">The event argument object.</param>
        protected void cancelButton_Click(object sender, EventArgs e)
        {
            if(_leadForm != null)
            {
                Response.Redirect(GetLeadTypePageUrl((ContentType)_leadForm.ContentTypeId, _leadForm.ContentId.Value));
            }
            else
            {
                Response.Redirect(GetLeadTypePageUrl(ContentType.Home, 0));
            }
        }

        /// <summary>
        /// Gets the url of the lead type management page.
        /// </summary>
        /// <param name="contentType">The content type.</param>
        /// <param name="contentId">The content id.</param>
        /// <returns>The url of the lead type management page.</returns>
        private string GetLeadTypePageUrl(ContentType contentType, int contentId)
        {
            string redirectUrl = string.Empty;

            if (contentType == ContentType.Home)
            {
                redirectUrl = Navigation.GetLeadTypePageUrl();
            }
            else
            {
                redirectUrl = Navigation.GetLeadTypePageUrl(contentType, contentId);
            }

            return redirectUrl;
        }

        #region Overriden Methods

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            //Load the query string parameters.
            LoadQueryStringParameters();

            if (!Page.IsPostBack)
            {
                //Load the current design of the lead form if exists.
                LoadEmailTemplateDesign();

                //Display the lead type as the title if not empty.
                if (!string.IsNullOrEmpty(_title))
                {
                    headerLabel.Text = _title;
                }
            }
        }

        #endregion       
        
        #region Placeholder Methods

        /// <summary>
        /// Loads the current design of the lead form if exists.
        /// </summary>
        private void LoadEmailTemplateDesign()
        {
            if (_leadForm != null)
            {
                VerticalPlatform.Core.Data.Entities.Action formAction = _leadService.GetAction(_leadForm.ActionId.Value);
              
                emailSubject.Text = "Email Subject: " + _leadForm.EmailSubject;
                emailTemplate.Text = _leadForm.ConfirmationEmailTemplate;
                _title = string.Format("{0} Confirmation E-Mail Designer", formAction.Name);
            }
            else
            {
                emailTemplate.Text = GetTemplateProcessingErrorString("Invalid email type found.");
                emailTemplate.Enabled = false;
                _title = "Error Occured!";
            }
        }              
      
        /// <summary>
        /// Gets the string message if an error occured while processing the template.
        /// </summary>
        /// <param name="message">The error message.</param>
        /// <returns>Error string message.</returns>
        private string GetTemplateProcessingErrorString(string message)
        {
            Log.Error(message, "Template loading error.");
            return "Template loading error.... !" + message;
        }

        #endregion
    }
}
