/*
 * Dialog that records a gift card identifier for an article's first author and publishes the
 * article. OnLoad reads the article id from the aid query parameter and finds the first author
 * linked to the article. On the first request it fills the text box with any stored gift card id;
 * with no author it raises an error dialog event. Validate refuses to save unless that
 * article-author link exists and is verified. OnSave, inside one transaction, queues a search
 * update, stores the gift card id, publishes the article, sets its review status parameter, and
 * emails the author only when no gift card id was stored before.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Transactions;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;
using Admin = VerticalPlatform.Admin;

namespace EvlaRix.ModuleAdmin.Articles
{
    public partial class ReviewGift : Admin.Web.UI.DialogBase
    {
        #region Private Fields

        /// <summary>
        /// Both ids stay 0 when aid is absent or no author is found; OnSave and Validate use the
        /// values set by OnLoad in the same request.
        /// </summary>
        private int _articleId = 0;
        private int _authorId = 0;

        /// <summary>
        /// Referring page captured on the first load and kept in ViewState so the dialog can return
        /// there after postbacks; it is cleared after a save.
        /// </summary>
        private string ParentPageUrl
        {
            get { if ( ViewState["ParentPageUrl"] != null ) { return ViewState["ParentPageUrl"].ToString(); } else { return string.Empty; } }
            set { ViewState["ParentPageUrl"] = value; }
        }

        private ArticleService _articleService = ServiceFactory.CreateService<ArticleService>();
        private ContentService _contentService = ServiceFactory.CreateService<ContentService>();
        private MessagingService _messagingService = ServiceFactory.CreateService<MessagingService>();

        #endregion

        #region Page Events

        protected override void OnLoad( EventArgs e )
        {
            base.OnLoad( e );

            //Retrieving article ID from the query string
            if ( !string.IsNullOrEmpty( Request.QueryString["aid"] ) )
                _articleId = int.Parse( Request.QueryString["aid"], CultureInfo.InvariantCulture );

            //Retrieving author from the collection
            Author author = _articleService.GetAuthorsByArticle( _articleId ).FirstOrDefault();

            if ( author != null )
            {
                //Retrieving author ID
                _authorId = author.Id;
                authorName.Text = author.Title + " " + author.FirstName + " " + author.LastName;
                // Filled only on the first request, so a value typed by the user is not
                // overwritten on postback.
                if ( !IsPostBack )
                {
                    //Get article author
                    ArticleAuthor articleAuthor = _articleService.GetArticleAuthor( _articleId, _authorId );

                    if ( articleAuthor != null )
                    {
                        giftCard.Text = string.IsNullOrEmpty( articleAuthor.GiftCardId ) ?
                            string.Empty : articleAuthor.GiftCardId;
                    }
                }
            }
            else
            {
                OnDialogEvent( this, DialogEventResult.Error, "No Author Associated With the Article.", true );
            }

            // Only the first referrer is kept, because later postbacks come from this page itself
            // and would otherwise replace it.
            if ( string.IsNullOrEmpty( ParentPageUrl ) && Request.UrlReferrer != null )
            {
                ParentPageUrl = Request.UrlReferrer.AbsoluteUri;
            }

            ParentRedirectUrl = ParentPageUrl;
        }

        #endregion

        #region Overridden Properties

        public override string Title
        {
            get { return "Gift Voucher"; }
        }

        #endregion

        #region Overridden Methods

        /// <summary>
        /// Change the article status to published after entering gift card identifier. Also send a mail to the author.
        /// </summary>
        public override void OnSave()
        {
            base.OnSave();

            bool emailSendStatus = false;

            // Nothing is committed unless Complete is reached; an exception before it makes the
            // scope roll back its transactional work.
            using ( TransactionScope transaction = new TransactionScope() )
            {
                ContentParameter contentParameter = _contentService.GetContentParameterByContentIdParameterType( ContentType.Article, _articleId, "ReviewArticleStatus" );

                // Queue last modified date update for Freetext or Elastic Search
                var cData = new ModifiedSearchContentDataInformation();
                cData.AffectedContentType = ContentType.ArticleAuthor;
                cData.ChangedContentType = ContentType.Article;
                cData.ChangedContentId = _articleId;
                _messagingService.QueueSearchableDataModifiedContent( cData );

                ArticleAuthor articleAuthor = _articleService.GetArticleAuthor( _articleId, _authorId );

                // True when a gift card id was already stored, meaning this save changes it rather
                // than assigning it for the first time; only a first assignment sends the author
                // email.
                emailSendStatus = string.IsNullOrEmpty( articleAuthor.GiftCardId ) ? false : true;

                articleAuthor.GiftCardId = giftCard.Text.Trim();

                _articleService.SaveArticleAuthor( articleAuthor );

                Article article = _articleService.GetArticle( _articleId );
                article.Published = true;
                //setting the enabled state from the article display logic
                article.Enabled = _articleService.ApplyArticleDisplayLogic( article, true );

                _articleService.SaveArticle( article );

                // Created when the article has no ReviewArticleStatus parameter yet, so the status
                // is always saved.
                if ( contentParameter == null )
                {
                    contentParameter = new ContentParameter();
                    contentParameter.ContentId = _articleId;
                    contentParameter.ContentParameterType = "ReviewArticleStatus";
                    contentParameter.ContentTypeId = ContentType.Article;
                }

                //5-> Gift Voucher Identifier Assigned
                contentParameter.ContentParameterValue = 5.ToString( CultureInfo.InvariantCulture );

                _contentService.SaveContentParameter( contentParameter );

                string message = "Gift Voucher Details Saved Successfully.";
                // Example: a first assignment with an author email sends GiftVoucherAssigned and
                // reports success. A first assignment without an email saves anyway and returns
                // the warning. Replacing an existing id reports success without sending anything.
                if ( !emailSendStatus )
                {
                    message = "Gift Voucher Details Saved.   Warning..! This Author has no Email Address, author email not sent.";
                    Author author = _articleService.GetAuthor( articleAuthor.AuthorId );

                    if ( !string.IsNullOrEmpty( author.Email ) )
                    {
                        message = "Gift Voucher Details Saved Successfully.";
                        var _emailService = ServiceFactory.CreateService<EmailService>();
                        _emailService.SendEmailToReviewAuthor( _articleId, ReviewEmailType.GiftVoucherAssigned );
                    }
                }

                // Using the dialogBase overloaded OnDialogEvent to pass in the article message

                OnDialogEvent( this, DialogEventResult.Saved, message, true );

                // Complete runs only after the dialog event has been raised.
                transaction.Complete();
            }

            ParentPageUrl = string.Empty;
        }

        public override string SaveButtonCaption
        {
            get { return "Publish"; }
        }

        /// <summary>
        /// Check whether the article has been verified by the author
        /// </summary>
        /// <returns></returns>
        public override bool Validate()
        {
            // Marks the dialog invalid with an error message when the article-author link is
            // missing or Verified is not true; a failure from the base validation stays a failure.
            bool isValid = base.Validate();

            ArticleAuthor articleAuthor = _articleService.GetArticleAuthor( _articleId, _authorId );
            if ( articleAuthor == null || articleAuthor.Verified != true )
            {
                isValid = false;
                NotifyHelper.SetMessage( "Article haven't been Verified by the Author." , "error" );
            }
            return isValid;
        }

        #endregion
    }
}
