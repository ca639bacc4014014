/*
 * Lets an admin edit one e-mail template of a review type: "rtid" names the review type and "rtet"
 * names the template, confirmation or published. On the first request RenderEmailTemplateView
 * copies the stored markup into the text box and sets a heading, which OnLoad then shows. Saving
 * checks that the text is non-empty and passes StringHelper.ValidateRubyScript, writes it to the
 * matching template property, saves the whole review type and returns to the review type list.
 * ReviewType and EmailType both read the query string on demand, so any step can use them.
 */
using System;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;

namespace EvlaRix.ModuleAdmin.Reviews
{
    using ReviewType = VerticalPlatform.Core.Data.Entities.ReviewType;

    public class ReviewEmailDesigner : PageBase
    {
        protected Label headerLabel;
        protected TextBox emailTemplate;
        protected Button saveButton;
        protected Button cancelButton;

        private ArticleService _articleService = ServiceFactory.CreateService<ArticleService>();

        /// <summary>
        /// Placeholder entity until the ReviewType getter replaces it with one loaded from the
        /// query string.
        /// </summary>
        private ReviewType _reviewType = new ReviewType();
        private string _title;

        protected override AdminSubsystem Subsystem
        {
            get { return AdminSubsystem.Reviews; }
        }

        protected override AdminOperation Operation
        {
            get { return AdminOperation.Edit; }
        }

        private ReviewType ReviewType
        {
            get
            {
                // The lookup repeats while the held entity has no positive Id; once loaded, the
                // same instance is returned, so changes made in saveButton_Click reach
                // SaveReviewType.
                if (_reviewType.Id <= 0)
                {
                    string reviewTypeId = Request.QueryString["rtid"];
                    int typeId = 0;
                    if (!string.IsNullOrEmpty(reviewTypeId) && int.TryParse(reviewTypeId, out typeId))
                    {
                        _reviewType = _articleService.GetReviewType(typeId);
                    }
                }

                return _reviewType;
            }
        }

        private ReviewEmailType EmailType
        {
            get
            {
                int typeId = 0;
                // Parsed afresh on each read; a missing or non-numeric "rtet" leaves typeId 0, so
                // both paths return (ReviewEmailType)0.
                if (!string.IsNullOrEmpty(Request.QueryString["rtet"]) && int.TryParse(Request.QueryString["rtet"], out typeId))
                {
                    return (ReviewEmailType)typeId;
                }

                return (ReviewEmailType)typeId;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (!IsPostBack)
            {
                //View email template
                RenderEmailTemplateView();

                // _title is filled by RenderEmailTemplateView, so the heading can only be set
                // after that call.
                if (!string.IsNullOrEmpty(_title))
                {
                    headerLabel.Text = _title;
                }
            }
        }

        private void RenderEmailTemplateView()
        {
            if (ReviewType.Id > 0 && EmailType != ReviewEmailType.None)
            {
                string templateMarkup = string.Empty;
                // Values other than Confirmation and Published match no case and leave the text
                // box and title untouched.
                switch (EmailType)
                {
                    case ReviewEmailType.Confirmation:
                        if (!string.IsNullOrEmpty(ReviewType.ConfirmationEmailTemplate))
                        {
                            templateMarkup = ReviewType.ConfirmationEmailTemplate;
                        }

                        _title = ReviewType.Name + " Confirmation Email Designer";
                        break;

                    case ReviewEmailType.Published:
                        if (!string.IsNullOrEmpty(ReviewType.PublishedEmailTemplate))
                        {
                            templateMarkup = ReviewType.PublishedEmailTemplate;
                        }

                        _title = ReviewType.Name + " Published Email Designer";
                        break;
                }

                // Empty stored markup leaves the text box with the content from its markup.
                if (!string.IsNullOrEmpty(templateMarkup))
                {
                    emailTemplate.Text = templateMarkup;
                }
            }
            else
            {
                _title = ReviewType.Name + " Email Designer";
                // The logged error text is shown in a disabled box, so it cannot be edited.
                emailTemplate.Text = GetTemplateProcessingErrorString("Invalid email type found.");
                emailTemplate.Enabled = false;
            }
        }

        private string GetTemplateProcessingErrorString(string message)
        {
            // Logs the message under a fixed title before returning the text shown to the user.
            Log.Error(message, "Template loading error.");

            return "Template loading error.... !" + message;
        }

        protected void saveButton_Click(object sender, EventArgs e)
        {
            // Without a loaded review type and a known e-mail type, the click does nothing.
            if (ReviewType.Id > 0 && EmailType != ReviewEmailType.None)
            {
                //Validate
                if (string.IsNullOrEmpty(emailTemplate.Text))
                {
                    NotifyHelper.SetMessage("Email template cannot be empty.", "error");
                    return;
                }

                // Markup must pass the Ruby script check before any property changes, so a
                // rejected template leaves the entity as loaded.
                var isEmailTemplateValid = StringHelper.ValidateRubyScript(emailTemplate.Text);
                if (!isEmailTemplateValid)
                {
                    NotifyHelper.SetMessage("Error in ruby script.", "error");
                    return;
                }

                //Save email template based on email type
                switch (EmailType)
                {
                    case ReviewEmailType.Confirmation:
                        ReviewType.ConfirmationEmailTemplate = emailTemplate.Text;
                        break;

                    case ReviewEmailType.Published:
                        ReviewType.PublishedEmailTemplate = emailTemplate.Text;
                        break;
                }

                //Save to database
                _articleService.SaveReviewType(ReviewType);

                //Show save message
                NotifyHelper.SetMessage("Email Template Successfully Saved.", "ok");

                //return to list page after save
                Response.Redirect(Navigation.GetReviewTypeListPage());
            }
        }

        protected void cancelButton_Click(object sender, EventArgs e)
        {
            Response.Redirect(Navigation.GetReviewTypeListPage());
        }
    }
}
