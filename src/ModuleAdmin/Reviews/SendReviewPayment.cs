/*
 * Records a gift card id for a review's author and finalizes the review in a dialog. OnLoad takes
 * the first author of the article whose id comes from the "aid" query string, fills the gift card
 * box on the first request, and raises an exception dialog event if the article has no author.
 * Validate stops the save until that author link is verified. OnSave runs in one transaction: it
 * stores the gift card, publishes the article, queues a search update, and marks the review
 * Finalized. It emails the author only when no gift card was stored before.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Transactions;

using System.Web.UI.WebControls;

using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;
using VerticalPlatform.Core.Data.Entities;

namespace EvlaRix.ModuleAdmin.Reviews
{
    public partial class SendReviewPayment : DialogBase
    {
        #region Fields

        /// <summary>
        /// Cached review id, where 0 means the query string has not been read yet.
        /// </summary>
        private int _reviewId = 0;
        /// <summary>
        /// Set only in OnLoad, so Validate and OnSave depend on OnLoad having run first in the
        /// request.
        /// </summary>
        private int _authorId = 0;
        private ArticleService _articleService = ServiceFactory.CreateService<ArticleService>();
        private ContentService _contentService = ServiceFactory.CreateService<ContentService>();
        private MessagingService _messagingService = ServiceFactory.CreateService<MessagingService>();

        #endregion

        #region Properties

        public override bool RefreshParentOnClose
        {
            get { return true; }
        }

        private int ReviewId
        {
            get
            {
                // If "aid" is missing, the value stays 0 and the query string is checked again on
                // every access. A non-numeric value makes Int32.Parse throw.
                if (_reviewId == 0 && !string.IsNullOrEmpty(Request.QueryString["aid"]))
                {
                    _reviewId = Int32.Parse(Request.QueryString["aid"], CultureInfo.InvariantCulture);
                }

                return _reviewId;
            }
        }

        #endregion

        #region Comment Module Overrides

        protected override void OnLoad(EventArgs e)
        {
            // Only the first author returned is used. Any other authors of the article are ignored
            // by this dialog.
            Author author = _articleService.GetAuthorsByArticle(this.ReviewId).FirstOrDefault();
            if (author != null)
            {
                _authorId = author.Id;

                // Prefilling only on the first request keeps a value the user typed from being
                // overwritten on postback.
                if (!IsPostBack)
                {
                    ArticleAuthor articleAuthor = _articleService.GetArticleAuthor(this.ReviewId, _authorId);
                    if (articleAuthor != null)
                    {
                        giftCard.Text = string.IsNullOrEmpty(articleAuthor.GiftCardId) ? string.Empty : articleAuthor.GiftCardId;
                    }
                }
            }
            else
            {
                OnDialogEvent(this, DialogEventResult.Exception, "No author associated with this review.");
            }
        }

        #endregion

        #region DialogBase Overrides

        public override string Title
        {
            get { return "Gift Voucher"; }
        }

        public override void OnSave()
        {
            base.OnSave();
            bool flagEmailSent = false;

            using (TransactionScope ts = new TransactionScope())
            {
                ContentParameter reviewStatusParameter = _contentService.GetContentParameterByContentIdParameterType(ContentType.Article, this.ReviewId, "ReviewArticleStatus");

                // Get ArticleAuthor
                ArticleAuthor articleAuthor = _articleService.GetArticleAuthor(this.ReviewId, _authorId);
                // True when a gift card id was already stored. For example, a stored "GC1" means
                // no second email, while an empty value means the email is sent below.
                flagEmailSent = (string.IsNullOrEmpty(articleAuthor.GiftCardId) ? false : true);
                articleAuthor.GiftCardId = this.giftCard.Text.Trim();
                _articleService.SaveArticleAuthor(articleAuthor);

                // The field can be used directly because reading ReviewId above has already filled
                // it.
                Article editedArticle = _articleService.GetArticle(this._reviewId);

                editedArticle.Published = true;
                // Enabled is recomputed after Published is set, so the display logic sees the
                // article as published.
                editedArticle.Enabled = _articleService.ApplyArticleDisplayLogic(editedArticle, true);
                _articleService.SaveArticle(editedArticle);

                // Records the article as the changed content and assets as the affected type for
                // the queued search update.
                ModifiedSearchContentDataInformation msc = new ModifiedSearchContentDataInformation();
                msc.AffectedContentType = ContentType.Asset;
                msc.ChangedContentType = ContentType.Article;
                msc.ChangedContentId = editedArticle.Id;

                //Queue affected content types
                _messagingService.QueueSearchableDataModifiedContent(msc);

                //Set status to "Finalized"
                if (reviewStatusParameter == null)
                {
                    // No status parameter exists yet for this review, so a new one is built for
                    // the article.
                    reviewStatusParameter = new ContentParameter();
                    reviewStatusParameter.ContentId = this.ReviewId;
                    reviewStatusParameter.ContentParameterType = "ReviewArticleStatus";
                    reviewStatusParameter.ContentTypeId = ContentType.Article;
                }

                // Stores the numeric value of Finalized as an invariant-culture string.
                reviewStatusParameter.ContentParameterValue = ((Int32)ReviewStatus.Finalized).ToString(CultureInfo.InvariantCulture);
                _contentService.SaveContentParameter(reviewStatusParameter);

                // Send Email Payment
                if (!flagEmailSent)
                {
                    // Sent only on the first save that sets a gift card, so saving the dialog
                    // again does not email the author again.
                    EmailService emailService = ServiceFactory.CreateService<EmailService>();
                    emailService.SendEmailToReviewAuthor(this.ReviewId, ReviewEmailType.FinalizedAccepted);
                }

                OnDialogEvent(this, DialogEventResult.Success, "Payment sent successfully.");

                // If an exception occurs before this line, the scope is disposed uncompleted and
                // the database changes roll back.
                ts.Complete();
            }
        }

        public override string SaveButtonCaption
        {
            get { return "Send Payment"; }
        }

        public override bool Validate()
        {
            // A failed base validation stays failed. The verification check below can only turn
            // the result false, never true.
            bool returnValue = base.Validate();

            // Check if Review has been verified
            ArticleAuthor articleAuthor = _articleService.GetArticleAuthor(this.ReviewId, _authorId);

            if (!articleAuthor.Verified)
            {
                returnValue = false;
                NotifyHelper.SetMessage("This review has not yet been verified.", "error");
            }

            return returnValue;
        }

        #endregion
    }
}
