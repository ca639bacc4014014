/*
 * Shows one stored e-mail template of a review type as raw page content. The review type comes
 * from the "rtid" query value and the template kind from "rtet". On every request, postbacks
 * included, RenderEmailTemplateView picks the confirmation or published markup, or an HTML error
 * block when the template is empty or the values are not valid. The result is added to the phView
 * placeholder inside a Literal.
 */
using System;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core.Templating;

namespace EvlaRix.ModuleAdmin.Reviews
{
    using ReviewType = VerticalPlatform.Core.Data.Entities.ReviewType;

    public class ReviewEmailTemplateView : PageBase
    {
        protected PlaceHolder phView;

        private ArticleService _articleService = ServiceFactory.CreateService<ArticleService>();

        /// <summary>
        /// Placeholder entity until the ReviewType getter loads one from the query string.
        /// </summary>
        private ReviewType _reviewType = new ReviewType();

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
                // Loads when the query string gives a parsable id; after that, the cached entity
                // is returned while its Id stays positive.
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
                // A missing or non-numeric "rtet" leaves typeId 0, and the cast returns
                // (ReviewEmailType)0 either way.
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

            //View email template
            RenderEmailTemplateView();
        }

        private void RenderEmailTemplateView()
        {
            var templateString = string.Empty;

            if (ReviewType.Id > 0 && EmailType != ReviewEmailType.None)
            {
                // Other enum values match no case and leave templateString empty, so an empty
                // Literal is added.
                switch (EmailType)
                {
                    case ReviewEmailType.Confirmation:

                        if (!string.IsNullOrEmpty(ReviewType.ConfirmationEmailTemplate))
                        {
                            templateString = ReviewType.ConfirmationEmailTemplate;
                        }
                        else
                        {
                            templateString = GetTemplateProcessingErrorString("Review confirmation email template has not been uploaded for this review type.");
                        }

                        break;

                    case ReviewEmailType.Published:

                        if (!string.IsNullOrEmpty(ReviewType.PublishedEmailTemplate))
                        {
                            templateString = ReviewType.PublishedEmailTemplate;
                        }
                        else
                        {
                            templateString =  GetTemplateProcessingErrorString("Review published email template has not been uploaded for this review type.");
                        }

                        break;
                }
            }
            else
            {
                templateString = GetTemplateProcessingErrorString("Invalid email type found.");
            }

            Literal view;
            // A Literal in its default mode adds its text as-is, so the template markup is
            // rendered as HTML rather than shown as escaped source.
            view = new Literal { Text = templateString };
            phView.Controls.Add(view);
        }

        private string GetTemplateProcessingErrorString(string message)
        {
            // Wraps the message in a heading and a paragraph; the messages passed in here are
            // fixed strings.
            return "<h1>Template process error.... !</h1><br/><p>" + message + "</p>";
        }        
    }
}
