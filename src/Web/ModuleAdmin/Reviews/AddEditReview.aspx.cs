/*
 * Code-behind for an admin Web Forms page that edits one review article. It covers the title,
 * rating values, mapping-section texts, article custom properties, vendor and product
 * associations, author details and thumbnail, and moves the review through its status steps.
 * OnInit reads the "aid" query string value and loads the article information, its authors and its
 * rating properties, then builds the rating controls. OnLoad fills the form on the first request
 * and refreshes the status labels on every request. The button handlers save through
 * SaveReviewArticle and then store a new "ReviewArticleStatus" content parameter. All of them
 * share the fields loaded in OnInit, so that loading has to run before any handler.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core.Helpers;

namespace EvlaRix.ModuleAdmin.Reviews
{
    using VerticalPlatform.Core.Data.Collections;
    using VerticalPlatform.Core.Web.UI;
    using VerticalPlatform.Core.Web.UI.Articles;

    public class AddEditReview : PageBase
    {
        #region Private Constatants

        private const string CompletedState = "COMPLETED";
        private const string WaitingState = "WAITING";

        private const string CompletedStateCssClass = "completed";
        private const string WaitingStateCssClass = "waiting";
        #endregion
        #region Private Members

        /// <summary>
        /// Filled in OnInit by LoadArticleTypeCustomProperties with only the properties whose data
        /// type is Rating. RenderRatings builds one hidden field per entry, and SaveReviewArticle
        /// looks those fields up again by the same ids, so both depend on this collection holding
        /// the same items.
        /// </summary>
        private readonly CustomPropertyCollection _articleTypeRatingCustomPropertyCollection = new CustomPropertyCollection();
        private readonly ArticleService _articleService = ServiceFactory.CreateService<ArticleService>();
        private readonly ContentService _contentService = ServiceFactory.CreateService<ContentService>();

        /// <summary>
        /// Assigned only in OnInit when the "aid" query string value is non-empty.
        /// LoadReviewDetails and the button handlers use it without a null check, so the page
        /// relies on that value being present.
        /// </summary>
        private ArticleInformation _articleInformation;

        /// <summary>
        /// Authors of the article, loaded in OnInit. Only the first one is shown and edited, but
        /// the whole collection is passed to SaveArticleInformation.
        /// </summary>
        private readonly AuthorCollection _articleAuthours = new AuthorCollection();

        private readonly ProductService _productService = ServiceFactory.CreateService<ProductService>();

        /// <summary>
        /// First ArticleAuthor record for the article, or null when there is none or
        /// EditedArticleId is 0. Its Verified flag drives the email-verified label and the publish
        /// check.
        /// </summary>
        private ArticleAuthor _articleAuthor;

        /// <summary>
        /// ArticleAuthor records returned for the same AuthorId as _articleAuthor, filtered by
        /// Verified wherever it is used. It is an empty collection rather than null when there is
        /// no author, so those filters never hit null.
        /// </summary>
        private ArticleAuthorCollection _otherVerifiedArticles;

        MessagingService _messagingService = ServiceFactory.CreateService<MessagingService>();

        #endregion Private Members

        #region Controls

        protected Label headerLabel;
        protected Label emailVerifiedStatus;
        protected Label revisionStatus;
        protected Label acceptedStatus;
        protected Label sentPaymentStatus;
        protected Label publishedStatus;
        protected Label rejectedStatus;
        protected RadioButtonList sendPaymentRadioButtonList;
        protected TextBox notesTextBox;
        protected Button updateButton;
        protected HyperLink associateLink;
        protected HtmlGenericControl reviewTypeTitle;
        protected TextBox reviewTitleTextBox;
        protected RequiredFieldValidator reviewTitleValidator;
        protected TextBox productTextBox;
        protected HiddenField productHidden;
        protected TextBox companyTextBox;
        protected HiddenField companyHidden;
        protected PlaceHolder ratingContent;
        protected TextBox imageNameTextBox;
        protected Image articleImage;
        protected FileUpload articleThumbnailImageUpload;
        protected ModuleAdmin.Articles.ArticleCustomPropertyEditor acpArticleProperty;
        protected HyperLink previewUrlLabel;
        protected TextBox authorFirstNameTextBox;
        protected TextBox authorLastNameTextBox;
        protected TextBox authorEmailTextBox;
        protected CustomValidator emailAddressValidator;
        protected GridView articleMappingSectionsGrid;
        protected Button saveReviewButton;
        protected Button saveAndAcceptButton;
        protected Button publishButton;
        protected HyperLink sendPaymentButton;
        protected Button resendVerificationButton;
        protected Button cancelButton;
        protected Button rejectButton;

        #endregion Controls

        #region Private Properties

        /// <summary>
        /// Kept in ViewState under "EditedReviewId". The getter returns null until a value has been
        /// stored and converts the stored object back to int with the invariant culture.
        /// </summary>
        private int? EditedReviewId
        {
            get
            {
                var arid = ViewState["EditedReviewId"];
                return arid == null
                           ? (int?)null
                           : Convert.ToInt32(arid, CultureInfo.InvariantCulture);
            }
            set { ViewState["EditedReviewId"] = value; }
        }

        /// <summary>
        /// Derived from the loaded article rather than the query string. It is 0 when nothing was
        /// loaded, and LoadAuthorAndOtherVerifiedArticles uses that 0 to skip the author lookup.
        /// </summary>
        private int EditedArticleId
        {
            get
            {
                return _articleInformation != null && _articleInformation.Article != null 
                    ? _articleInformation.Article.Id 
                    : 0;
            }
        }

        #endregion Private Properties

        #region Event Handlers

        /// <summary>
        /// Loading happens in OnInit rather than OnLoad because RenderRatings adds the hidden
        /// fields as dynamic controls. They must exist before posted data is applied, so that
        /// SaveReviewArticle finds them with their posted values during a postback. All of this
        /// runs on every request, postbacks included.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            if (!string.IsNullOrEmpty(Request.QueryString["aid"]))
            {
                int reviewId;
                // A non-numeric value leaves reviewId at 0, and the lookups below then run with 0.
                int.TryParse(Request.QueryString["aid"], out reviewId);

                EditedReviewId = reviewId;

                // The id from the query string is used directly as the article id for both
                // GetArticleInformation and GetAuthorsByArticle.
                _articleInformation = _articleService.GetArticleInformation(reviewId);
                // Load authors
                _articleAuthours.AddRange(_articleService.GetAuthorsByArticle(reviewId));

                // Must run before RenderRatings, which builds its controls from the collection
                // this fills. If the order is swapped, no rating controls appear and no ratings
                // are saved.
                LoadArticleTypeCustomProperties();

                RenderRatings();

                // Dereferences _articleInformation.Article, so it assumes the article lookup above
                // returned data.
                SetAssociateContentPopupUrl();

                // Loads the ArticleAuthor for this article and the other articles verified for the same author, if any
                LoadAuthorAndOtherVerifiedArticles();

                // When this article's author record is not verified but another record for the
                // same author is, clicking Publish first runs the OverrideVerification client
                // script. A false result from it cancels the postback. Example: an author verified
                // on an earlier review gets the dialog here, and publishButton_Click then allows
                // the publish.
                if (_articleAuthor != null && !_articleAuthor.Verified && _otherVerifiedArticles.Where(va => va.Verified).Any())
                {
                    // Displays a confirmation dialog
                    publishButton.OnClientClick = "return OverrideVerification();";
                }
            }
        }

        /// <summary>
        /// Tells PageBase which admin subsystem this page belongs to.
        /// </summary>
        protected override AdminSubsystem Subsystem
        {
            get
            {
                return AdminSubsystem.RateAndReviewManagement;
            }
        }

        /// <summary>
        /// Tells PageBase the page performs an edit operation.
        /// </summary>
        protected override AdminOperation Operation
        {
            get
            {
                return AdminOperation.Edit;
            }
        }

        /// <summary>
        /// The form is filled only on the first request with "aid", so values typed by the user
        /// survive postbacks. The status labels and notes box are refreshed on every request.
        /// Because OnLoad runs before click handlers, handlers that change the status call
        /// DisplayCurrentReviewStatus again.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            Title = "Add/Edit Review";

            if (!IsPostBack && !string.IsNullOrEmpty(Request.QueryString["aid"]))
            {
                LoadReviewDetails();

                var parameters = new Dictionary<string, string>();
                // EditedReviewId was set in OnInit from the same "aid" value, so the payment popup
                // receives the parsed id.
                parameters.Add("aid", EditedReviewId.ToString());

                sendPaymentButton.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.SendReviewPayment, parameters);

                // The Send Payment link starts enabled only when the custom property editor
                // reports its values valid. SaveReviewArticle enables it again after a successful
                // save.
                bool enableSentPayment = acpArticleProperty.IsValid(false);
                sendPaymentButton.Enabled = enableSentPayment;
            }

            DisplayCurrentReviewStatus();
            SetReviewArticleMessage();
        }

        #endregion Event Handlers

        #region Controls Event Handlers

        /// <summary>
        /// Binds the form from the in-memory _articleInformation. It is called on the first request
        /// and again at the end of each successful save, so the form shows what was just saved. The
        /// heading uses the first review type found for the site and article type, if any.
        /// </summary>
        public void LoadReviewDetails()
        {
            var article = _articleInformation.Article;

            headerLabel.Text = article.Title;

            var type = _articleService.GetReviewTypeBySiteIdArticleTypeId(SiteId, article.TypeId).FirstOrDefault();
            if (type != null)
            {
                 reviewTypeTitle.InnerText = type.Name;
            }

            reviewTitleTextBox.Text = article.Title;

            var siteService = ServiceFactory.CreateService<SiteService>();
            // The preview link is filled only when the article has a fixed URL. Otherwise it keeps
            // its markup defaults.
            var fixedUrl = siteService.GetFixedUrl(ContentType.Article, article.Id);
            if (fixedUrl != null)
            {
                string url = _articleService.GetPublicPreviewUrl(fixedUrl);
                previewUrlLabel.NavigateUrl = url;
                previewUrlLabel.Text = url;
            }

            // Article Template doesn't have ArticleTypeCustomProperties
            if (!article.IsArticleTemplate)
            {
                acpArticleProperty.ArticleId = article.Id;
                acpArticleProperty.ArticleTypeId = article.TypeId;
                acpArticleProperty.DisplayArticleTypeCustomProperties();
            }


            // The grid is bound only when there are sections. An unbound grid has no rows, so
            // GetArticleMappingSectionResourceAttributeCollection then yields nothing.
            if (_articleInformation.ArticleMappingSectionResources.Count > 0)
            {
                articleMappingSectionsGrid.DataSource= _articleInformation.ArticleMappingSectionResources;
                articleMappingSectionsGrid.DataBind();
            }

            DisplayVendor();
            DisplayProduct();
            DisplayAuthorDetails();
            DisplayReviewArticleImageDetails();
        }

        /// <summary>
        /// Only the first author in the collection is shown. SaveReviewArticle writes the edited
        /// values back to that same first author.
        /// </summary>
        private void DisplayAuthorDetails()
        {
            if (_articleAuthours.Any())
            {
                var author = _articleAuthours.FirstOrDefault();
                if (author != null)
                {
                    authorFirstNameTextBox.Text = author.FirstName;
                    authorLastNameTextBox.Text = author.LastName;
                    authorEmailTextBox.Text = author.Email;
                }
            }
        }

        /// <summary>
        /// Asks the media service for the article's images by site code, content type Article and
        /// EditedArticleId. Only the first path returned is shown. Its file name without extension
        /// goes into imageNameTextBox, which UploadImage reuses as the default name. Example:
        /// ".../front.jpg" shows the image and puts "front" in the box.
        /// </summary>
        private void DisplayReviewArticleImageDetails()
        {
            var siteService = ServiceFactory.CreateService<SiteService>();
            var site = siteService.GetSite(SiteId);

            using (var vpmService = new VpMediaServiceReference.VpMediaService())
            {
                // Each media service call carries a token read from configuration.
                vpmService.AuthenticationValue = new VpMediaServiceReference.Authentication { Token = Configuration.GetMediaSiteAuthToken() };

                var imagesList = vpmService.GetContentImageList(site.Code,
                                                  (int)VerticalPlatform.Core.Data.Entities.ContentType.Article,
                                                  EditedArticleId,
                                                  AdminContext.Current.Site.MediaUrl);

                if (imagesList != null && imagesList.Any())
                {
                    var imagePath = imagesList.FirstOrDefault();
                    // The image URL is passed through PathHelper.CacheBust before display.
                    articleImage.ImageUrl = PathHelper.CacheBust(imagePath);

                    imageNameTextBox.Text = Path.GetFileNameWithoutExtension(imagePath);
                }
            }
        }

        /// <summary>
        /// For each rating property this adds a wrapper div, an empty div with id
        /// "ratingControl_{id}", a hidden field "hidden_{id}" and a heading with the property name.
        /// It then registers one startup script that calls vprating on each div inside a
        /// document-ready handler. Example: property id 12 gives "ratingControl_12" and
        /// "hidden_12". The hidden field's ClientID is passed as ratingValueHolder, and
        /// SaveReviewArticle reads that hidden field's posted value.
        /// </summary>
        private void RenderRatings()
        {

            if (_articleTypeRatingCustomPropertyCollection != null && _articleTypeRatingCustomPropertyCollection.Count > 0)
            {
                Type cstype = this.GetType();
              
                // Get a ClientScriptManager reference from the Page class.
                ClientScriptManager clientScript = Page.ClientScript;

                // Check to see if the startup script is already registered.
                if (!clientScript.IsStartupScriptRegistered(cstype, "ratingControlScript"))
                {
                    StringBuilder stringBuilder = new StringBuilder();
                    stringBuilder.Append("$(document).ready(function() {");
                    foreach (CustomProperty ratingCustomProperty in _articleTypeRatingCustomPropertyCollection)
                    {
                        StringBuilder tempHtml = new StringBuilder();
                        string id = "ratingControl_" + ratingCustomProperty.Id;
                        string hidden = "hidden_" + ratingCustomProperty.Id;
                        tempHtml.Append("<div id=\"" + id + "\"></div>");

                        // Stored ratings are matched by CustomPropertyId. When there is no stored
                        // value, the hidden field stays empty.
                        var customProperty = _articleInformation.ArticleRatingReviewRatings.FirstOrDefault(
                                                        x => x.CustomPropertyId == ratingCustomProperty.Id);

                        HiddenField hiddenField = new HiddenField();
                        hiddenField.ID = hidden;

                        if (customProperty != null)
                        {
                            hiddenField.Value = customProperty.CustomPropertyValue;
                        }

                        ratingContent.Controls.Add(new LiteralControl("<div class=\"ratingElements\">"));
                        ratingContent.Controls.Add(new LiteralControl(tempHtml.ToString()));
                        // The hidden field is added to ratingContent before its ClientID is read
                        // below, so the ID written into the script includes the naming-container
                        // prefix.
                        ratingContent.Controls.Add(hiddenField);
                        ratingContent.Controls.Add(new LiteralControl("<h5>" + ratingCustomProperty.PropertyName + "</h5>"));
                        ratingContent.Controls.Add(new LiteralControl("</div>"));

                        stringBuilder.Append("$('#" + id + "').vprating({");
                        stringBuilder.Append("'ratingValueHolder' : '" + hiddenField.ClientID +"'");
                        stringBuilder.Append("});");
                    }

                    stringBuilder.Append("});");
                    clientScript.RegisterStartupScript(cstype, "ratingControlScript", stringBuilder.ToString(), true);
                }
            }
        }

        /// <summary>
        /// Load article type custom property collection (include rating).
        /// </summary>
        private void LoadArticleTypeCustomProperties()
        {
            // Reads the article type's RateReviewRatingCustomProperty parameter and splits it into
            // ids with CustomPropertySettingsHelper. Ids that do not parse as integers are
            // skipped, as are properties whose data type is not Rating.
            if (_articleInformation != null && _articleInformation.Article != null)
            {
                ArticleTypeParameter articleTypeParameter = _articleService.GetArticleTypeParameter(_articleInformation.Article.TypeId, ParameterType.RateReviewRatingCustomProperty);
                
                if (articleTypeParameter != null && !string.IsNullOrWhiteSpace(articleTypeParameter.Value))
                {
                    string[] articleTypeCustompropertyIdList =
                        CustomPropertySettingsHelper.
                        GetCustomPropertyIdList(articleTypeParameter.Value);
                    foreach (string articleTypeCustompropertyId in
                        articleTypeCustompropertyIdList)
                    {
                        int articleTypeCustomPropertyId;
                        if (int.TryParse(articleTypeCustompropertyId, out articleTypeCustomPropertyId))
                        {
                            var ratingCustomProperty = _articleService.GetCustomProperty(articleTypeCustomPropertyId);

                            // The data type is stored as text, so it is compared to the enum
                            // member's name.
                            if (ratingCustomProperty.PropertyDataType == CustomPropertyDataType.Rating.ToString())
                            {
                                _articleTypeRatingCustomPropertyCollection.Add(ratingCustomProperty);
                            }
                        }
                    }
                }
                
            }
        }

        /// <summary>
        /// Reads the "ReviewArticleStatus" content parameter as an integer and casts it to
        /// ReviewStatus. Accepted and Published mark acceptance and revision complete with payment
        /// waiting. None and Rejected leave all three waiting, and Rejected also shows REJECTED.
        /// PaymentSent shows the gift code and selects "Yes". A missing or non-numeric parameter,
        /// or a status outside these cases, leaves those labels unchanged. The email-verified and
        /// published labels are refreshed in every case.
        /// </summary>
        private void DisplayCurrentReviewStatus()
        {
            if (_articleInformation != null)
            {
                int statusId;
                var contentParameter = _contentService.GetContentParameterByContentIdParameterType(ContentType.Article,
                                                               _articleInformation.Article.Id,
                                                               "ReviewArticleStatus");

                if (contentParameter != null && int.TryParse(contentParameter.ContentParameterValue, out statusId))
                {
                    // The stored text is the enum's integer written by UpdateReviewArticleStatus
                    // with the invariant culture, so it parses back to the same member.
                    ReviewStatus status = (ReviewStatus)statusId;

                    switch (status)
                    {
                        case ReviewStatus.Accepted:
                            SetStateComplete(acceptedStatus);
                            SetStateComplete(revisionStatus);
                            SetStateWaiting(sentPaymentStatus);
                            break;
                        case ReviewStatus.None:
                            SetStateWaiting(acceptedStatus);
                            SetStateWaiting(revisionStatus);
                            SetStateWaiting(sentPaymentStatus);
                            break;

                        case ReviewStatus.Published:
                            SetStateComplete(acceptedStatus);
                            SetStateComplete(revisionStatus);
                            SetStateWaiting(sentPaymentStatus);

                            break;
                        case ReviewStatus.Rejected:
                            SetStateWaiting(acceptedStatus);
                            SetStateWaiting(revisionStatus);
                            SetStateWaiting(sentPaymentStatus);
                            rejectedStatus.Text = "REJECTED";
                            rejectedStatus.CssClass = WaitingStateCssClass;
                            break;
                        case ReviewStatus.PaymentSent:
                            SetStateComplete(acceptedStatus);
                            SetStateComplete(revisionStatus);
                            SetGiftCode(sentPaymentStatus);
                            sendPaymentRadioButtonList.SelectedValue = "Yes";
                            break;
                    }
                }

                SetEmailVerifiedState();
                SetArticlePublishedStatus();
            }
        }

        /// <summary>
        /// Uses the Verified flag loaded in OnInit. No author record counts as waiting.
        /// </summary>
        private void SetEmailVerifiedState()
        {
            if (_articleAuthor != null && _articleAuthor.Verified)
            {
                emailVerifiedStatus.Text = CompletedState;
                emailVerifiedStatus.CssClass = CompletedStateCssClass;
            }
            else
            {
                emailVerifiedStatus.Text = WaitingState;
                emailVerifiedStatus.CssClass = WaitingStateCssClass;
            }
        }

        private void SetArticlePublishedStatus()
        {
            // The article is fetched again from the service rather than taken from memory, so the
            // label reflects the stored Published flag. A published article also has its Publish
            // and Reject buttons disabled.
            var article = _articleService.GetArticle(_articleInformation.Article.Id);
            if (article != null && article.Published)
            {
                publishedStatus.Text = "PUBLISHED";
                publishedStatus.CssClass = CompletedStateCssClass;

                publishButton.Enabled = false;
                rejectButton.Enabled = false;
            }
            else
            {
                SetStateWaiting(publishedStatus);
            }
        }

        private void SetStateComplete(Label label)
        {
            label.Text = CompletedState;
            label.CssClass = CompletedStateCssClass;
        }

        /// <summary>
        /// Shows the first article author's GiftCardId. When there is no author or the id is empty,
        /// it falls back to the plain completed text.
        /// </summary>
        private void SetGiftCode(Label label)
        {
            var author = _articleService.GetArticleAuthors(_articleInformation.Article.Id).FirstOrDefault();
            if (author != null && !String.IsNullOrEmpty(author.GiftCardId))
            {
                label.Text = author.GiftCardId;
                label.CssClass = CompletedStateCssClass;
            }
            else
            {
                SetStateComplete(label);
            }
        }

        private void SetStateWaiting(Label label)
        {
            label.Text = WaitingState;
            label.CssClass = WaitingStateCssClass;
        }

        /// <summary>
        /// The popup receives the Article content type as an invariant integer in "ctid" and the
        /// article id in "cid".
        /// </summary>
        private void SetAssociateContentPopupUrl()
        {
            var parameters = new Dictionary<string, string>();
            parameters.Add("ctid", ((int)ContentType.Article).ToString(CultureInfo.InvariantCulture));
            parameters.Add("cid", _articleInformation.Article.Id.ToString(CultureInfo.InvariantCulture));
            associateLink.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AssociateContent, parameters);
        }

        /// <summary>
        /// Fills the notes box from the "ReviewArticleMessage" content parameter, which
        /// UpdateButton_Click writes. A missing parameter leaves the box as it is.
        /// </summary>
        private void SetReviewArticleMessage()
        {
            if (_articleInformation != null)
            {
                var contentParameter = _contentService.GetContentParameterByContentIdParameterType(ContentType.Article,
                                                               _articleInformation.Article.Id,
                                                               "ReviewArticleMessage");

                if (contentParameter != null)
                {
                    notesTextBox.Text = contentParameter.ContentParameterValue;
                }
            }
        }

        /// <summary>
        /// The success message appears only when SaveReviewArticle returns true. On failure, any
        /// message comes from SaveReviewArticle itself or from the editor's validation.
        /// </summary>
        protected void saveReviewButton_Click(object sender, EventArgs e)
        {
            bool isSaved = SaveReviewArticle();
            if (isSaved)
            {
                var message = "Review '" + _articleInformation.Article.Title + "' saved successfully.";
                Helpers.NotifyHelper.SetMessage(message, "ok");
            }
        }

        /// <summary>
        /// The title is stored first through its own UpdateArticleTitle call, before validation, so
        /// it is saved even when IsValid(true) fails. After validation it copies ratings, mapping
        /// sections, custom properties, associations and author fields into _articleInformation,
        /// and persists them in one SaveArticleInformation call. It then queues a search update,
        /// uploads any new image and rebinds the form. It returns false when validation fails or
        /// when author fields are filled but no author exists.
        /// </summary>
        private bool SaveReviewArticle()
        {
            bool isSaved = false;

            var article = _articleInformation.Article;
            article.Title = reviewTitleTextBox.Text;
            _articleService.UpdateArticleTitle(article);

            if (acpArticleProperty.IsValid(true))
            {
               foreach (
                   CustomProperty articleTypeCustomProperty in
                                              _articleTypeRatingCustomPropertyCollection)
               {
                   HiddenField ratingControl =
                       ratingContent.FindControl("hidden_" + articleTypeCustomProperty.Id.ToString(CultureInfo.InvariantCulture)) as HiddenField;

                   // An existing stored rating takes the posted value as it is. A new rating is
                   // added only when the posted value is a positive integer. Example: "4" with no
                   // stored rating adds one, while "" or "0" adds nothing.
                   if (ratingControl != null)
                   {
                       var customProperty = _articleInformation.ArticleRatingReviewRatings.FirstOrDefault(
                                                    x => x.CustomPropertyId == articleTypeCustomProperty.Id);
                       if (customProperty != null)
                       {
                           customProperty.CustomPropertyValue = ratingControl.Value;
                       }
                       else
                       {
                           int intValue;
                           if (int.TryParse(ratingControl.Value, out intValue) && intValue > 0)
                           {
                               var articleCustomProperty = new ArticleCustomProperty();
                               articleCustomProperty.ArticleId = _articleInformation.Article.Id;
                               articleCustomProperty.CustomPropertyId = articleTypeCustomProperty.Id;
                               articleCustomProperty.CustomPropertyValue = ratingControl.Value;

                               _articleInformation.ArticleRatingReviewRatings.Add(articleCustomProperty);
                           }
                       }
                    }
                }

                // Clearing before the loop loses nothing, because the iterator reads the texts
                // from the grid's controls and not from this collection.
                _articleInformation.ArticleMappingSectionResources.Clear();

                foreach (var enumerable in GetArticleMappingSectionResourceAttributeCollection())
                {
                    _articleInformation.ArticleMappingSectionResources.Add(enumerable);
                }

                // Custom properties are replaced wholesale with the editor's current collection.
                _articleInformation.ArticleCustomProperties.Clear();
                _articleInformation.ArticleCustomProperties.AddRange(acpArticleProperty.GetArticleCustomPropertyCollection());

                // Set associated content
                int vendorId;
                // Only positive ids update an association. An empty or 0 hidden value leaves any
                // existing vendor or product association unchanged, since nothing is removed here.
                if (int.TryParse(companyHidden.Value, out vendorId) && vendorId > 0)
                {
                    UpdateArticleAssociations(ContentType.Vendor, vendorId);
                }

                int productId;
                if (int.TryParse(productHidden.Value, out productId) && productId > 0)
                {
                    UpdateArticleAssociations(ContentType.Product, productId);
                }

                // The first author is edited in place. With no author, the condition below is true
                // when either name box or the email box is non-blank. Example: first name "Ann"
                // and the rest empty gives an error and returns false. All three blank lets the
                // save go on without an author.
                var author = _articleAuthours.FirstOrDefault();
                
                if (author != null)
                {
                    author.Email = authorEmailTextBox.Text;
                    author.FirstName = authorFirstNameTextBox.Text;
                    author.LastName = authorLastNameTextBox.Text;
                }
                else
                {
                    if(!(string.IsNullOrWhiteSpace(authorFirstNameTextBox.Text) && string.IsNullOrWhiteSpace(authorLastNameTextBox.Text)) || !string.IsNullOrWhiteSpace(authorEmailTextBox.Text))
                    {
                        Helpers.NotifyHelper.SetMessage("Review not associated to an author. Please associate to an author ", "error");
                        return false;
                    }
                }

                _articleService.SaveArticleInformation(_articleInformation, _articleAuthours);

                // Queues a change notice naming the article as the changed content and Product as
                // the affected content type.
                ModifiedSearchContentDataInformation modifiedSearchContentDataInformation = new ModifiedSearchContentDataInformation();
                modifiedSearchContentDataInformation.AffectedContentType = ContentType.Product;
                modifiedSearchContentDataInformation.ChangedContentType = ContentType.Article;
                modifiedSearchContentDataInformation.ChangedContentId = _articleInformation.Article.Id;
                _messagingService.QueueSearchableDataModifiedContent(modifiedSearchContentDataInformation);

                // Runs after SaveArticleInformation, so LoadReviewDetails right after it picks up
                // the new image from the media service.
                UploadImage();

                LoadReviewDetails();

                isSaved = true;

                sendPaymentButton.Enabled = true;
            }

            return isSaved;
        }


        #endregion

        /// <summary>
        /// Each data item is expected to be a Tuple of section name and text. Item1 goes to the
        /// mappingSectionNameLabel label and Item2 to the mappingSectionText box, which the row
        /// template must contain.
        /// </summary>
        protected void ArticleMappingSectionsGrid_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                Tuple<string, string> articleMappingSectionAttribute = e.Row.DataItem as Tuple<string, string>;
                if (articleMappingSectionAttribute != null)
                {
                    var mappingSectionNameLabel = e.Row.FindControl("mappingSectionNameLabel") as Label;
                    mappingSectionNameLabel.Text = articleMappingSectionAttribute.Item1;

                    var mappingSectionText = e.Row.FindControl("mappingSectionText") as TextBox;
                    mappingSectionText.Text = articleMappingSectionAttribute.Item2;

                }
            }
        }

        /// <summary>
        /// A lazy iterator over the grid's data rows. Each row yields a tuple of the label text and
        /// the current text box value, which carries the edited section texts back from the
        /// postback.
        /// </summary>
        public IEnumerable<Tuple<string, string>> GetArticleMappingSectionResourceAttributeCollection()
        {
            foreach (GridViewRow row in articleMappingSectionsGrid.Rows)
            {
                if (row.RowType == DataControlRowType.DataRow)
                {
                    var mappingSectionNameLabel = row.FindControl("mappingSectionNameLabel") as Label;

                    var mappingSectionNameText = row.FindControl("mappingSectionText") as TextBox;

                    yield return new Tuple<string, string>(mappingSectionNameLabel.Text,
                                                           mappingSectionNameText.Text);
                }
            }
        }

        /// <summary>
        /// Creates or updates the "ReviewArticleMessage" content parameter for the article with the
        /// trimmed notes text, and always sets it enabled.
        /// </summary>
        protected void UpdateButton_Click(object sender, EventArgs e)
        {
            var contentParameter = _contentService.GetContentParameterByContentIdParameterType(ContentType.Article,
                                                               _articleInformation.Article.Id,
                                                               "ReviewArticleMessage");
            if (contentParameter == null)
            {
                contentParameter = new ContentParameter();
            }

            contentParameter.ContentId = _articleInformation.Article.Id;
            contentParameter.ContentTypeId = ContentType.Article;
            contentParameter.ContentParameterType = "ReviewArticleMessage";
            contentParameter.ContentParameterValue = notesTextBox.Text.Trim();
            contentParameter.Enabled = true;

            _contentService.SaveContentParameter(contentParameter);
        }

        /// <summary>
        /// Changes only the status. The form fields are not saved.
        /// </summary>
        protected void RejectButton_Click(object sender, EventArgs e)
        {
            UpdateReviewArticleStatus(ReviewStatus.Rejected);
        }

        #region Private Methods

        /// <summary>
        /// Uses the first Vendor association. The vendor id goes into companyHidden, which
        /// SaveReviewArticle reads back on the next save.
        /// </summary>
        private void DisplayVendor()
        {
            var contentToContent = _articleInformation.AssociatedContents.FirstOrDefault(x => x.AssociatedContentType == ContentType.Vendor);
            if (contentToContent != null)
            {
                var vendor = _productService.GetVendor(contentToContent.AssociatedContentId);
                companyTextBox.Text = vendor.Name;
                companyHidden.Value = vendor.Id.ToString(CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Same round trip as DisplayVendor, for the first Product association and productHidden.
        /// </summary>
        private void DisplayProduct()
        {
            var contentToContent = _articleInformation.AssociatedContents.FirstOrDefault(x => x.AssociatedContentType == ContentType.Product);
            if (contentToContent != null)
            {
                var product = _productService.GetProduct(contentToContent.AssociatedContentId);
                productTextBox.Text = product.Name;
                productHidden.Value = product.Id.ToString(CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Keeps at most one association per content type from this page. The first match is
        /// updated in place; otherwise a new article-to-content link is added with SiteId as both
        /// the site and the associated site. It is stored only when SaveArticleInformation runs.
        /// </summary>
        private void UpdateArticleAssociations(ContentType associatedContentType, int associatedContentId)
        {
            var contentToContent = _articleInformation.AssociatedContents.FirstOrDefault(x => x.AssociatedContentType == associatedContentType);
            if (contentToContent != null)
            {
                contentToContent.AssociatedContentId = associatedContentId;
            }
            else
            {
                var newContentToContent = new ContentToContent();
                newContentToContent.ContentType = ContentType.Article;
                newContentToContent.ContentId = EditedArticleId;
                newContentToContent.AssociatedContentType = associatedContentType;
                newContentToContent.AssociatedContentId = associatedContentId;
                newContentToContent.AssociatedSiteId = SiteId;
                newContentToContent.SiteId = base.SiteId;

                _articleInformation.AssociatedContents.Add(newContentToContent);
            }
        }

        private void UploadImage()
        {
            // Does nothing when no file was posted, so a save without a new image keeps the
            // current one.
            if (articleThumbnailImageUpload.HasFile)
            {
                using (var vpmService = new VpMediaServiceReference.VpMediaService()) {  vpmService.AuthenticationValue = new VpMediaServiceReference.Authentication { Token = Configuration.GetMediaSiteAuthToken() };

                    var imagesToUpload = new Dictionary<string, byte[]>();

                    var siteService = ServiceFactory.CreateService<SiteService>();
                    var site = siteService.GetSite(SiteId);

                    var siteCode = site.Code;

                    string fileName = String.Empty;

                    // The file name is the typed name plus the uploaded file's extension, or the
                    // uploaded name when the box is blank. Example: "front" with "photo.PNG" gives
                    // "front.PNG".
                    if (!string.IsNullOrWhiteSpace(imageNameTextBox.Text))
                    {
                        fileName = imageNameTextBox.Text + Path.GetExtension(articleThumbnailImageUpload.FileName);
                    }
                    else
                    {
                        fileName = articleThumbnailImageUpload.FileName;
                    }

                    imagesToUpload.Add(fileName, articleThumbnailImageUpload.FileBytes);

                    // Every image currently listed for the article is deleted from its content
                    // folder before the new file is uploaded.
                    var existingImages = vpmService.GetContentImageList(site.Code,
                                                  (int)VerticalPlatform.Core.Data.Entities.ContentType.Article,
                                                  EditedArticleId,
                                                  AdminContext.Current.Site.MediaUrl);

                    foreach (var existingImagePath in existingImages)
                    {
                        vpmService.DeleteImageFromContentFolder(siteCode,
                                                            (int)VerticalPlatform.Core.Data.Entities.ContentType.Article,
                                                            EditedArticleId,
                                                            Path.GetFileName(existingImagePath));
                    }

                    vpmService.UploadImageToContentFolder(siteCode,
                                                   (int)VerticalPlatform.Core.Data.Entities.ContentType.Article,
                                                   EditedArticleId,
                                                   fileName,
                                                   imagesToUpload[fileName]);
                }
            }
        }

        /// <summary>
        /// Creates or updates the "ReviewArticleStatus" content parameter with the enum's integer
        /// value, then refreshes the labels, because OnLoad already drew them from the old value.
        /// </summary>
        private void UpdateReviewArticleStatus(ReviewStatus reviewStatus)
        {
            var contentParameter = _contentService.GetContentParameterByContentIdParameterType(ContentType.Article,
                                                               _articleInformation.Article.Id,
                                                               "ReviewArticleStatus");
            if (contentParameter == null)
            {
                contentParameter = new ContentParameter();
            }

            contentParameter.ContentId = _articleInformation.Article.Id;
            contentParameter.ContentTypeId = ContentType.Article;
            contentParameter.ContentParameterType = "ReviewArticleStatus";
            contentParameter.ContentParameterValue = ((int)reviewStatus).ToString(CultureInfo.InvariantCulture);
            contentParameter.Enabled = true;

            _contentService.SaveContentParameter(contentParameter);


            DisplayCurrentReviewStatus();
        }
        #endregion

        protected void cancelButton_Click(object sender, EventArgs e)
        {
            Response.Redirect(Navigation.GetReviewDashboardUrl());
        }

        /// <summary>
        /// Publishing is allowed when this article's author record is verified or any record for
        /// the same author is. Published, Enabled and DatePublished (local time) are set in memory
        /// before SaveReviewArticle, so that single save stores them.
        /// </summary>
        protected void publishButton_Click(object sender, EventArgs e)
        {
            var emailService = ServiceFactory.CreateService<EmailService>();

            // Cannot publish a review without an author verified
            if(_articleAuthor != null 
                 && (_articleAuthor.Verified || _otherVerifiedArticles.Where(aa => aa.Verified).Any()))
            {
                _articleInformation.Article.Published = true;
                _articleInformation.Article.Enabled = true;
                _articleInformation.Article.DatePublished = DateTime.Now;

                bool isSaved = SaveReviewArticle();
                if (isSaved)
                {
                    // The status change and the author email happen only after a successful save.
                    UpdateReviewArticleStatus(ReviewStatus.Published);
                    emailService.SendEmailToReviewAuthor(_articleInformation.Article.Id, ReviewEmailType.ReviewPublished);
                    publishButton.Enabled = false;

                    // The message depends on whether this article's own author record is verified,
                    // or the publish relied on another verified record.
                    var message = _articleAuthor.Verified ? "Review '" + _articleInformation.Article.Title
                        + "' published successfully."
                        : "Review '" + _articleInformation.Article.Title + "' has been published without verification because the author has been previously verified.";
                    Helpers.NotifyHelper.SetMessage(message, "ok");
                }
            }
            else
            {
                Helpers.NotifyHelper.SetMessage("A review cannot be published without an author verification.", "error");
            }
        }

        /// <summary>
        /// Resends the verification email to the author of the review
        /// </summary>
        protected void ResendVerificationButton_Click(object sender, EventArgs e)
        {
            // No check of the author's current Verified flag is made before sending.
            _articleService.SendVerificationEmailToArticleAuthor(_articleInformation.Article.Id);
            Helpers.NotifyHelper.SetMessage("Verification email sent.", "info");
        }

        protected void SaveAndAcceptButton_Click(object sender, EventArgs e)
        {
            // The status becomes Accepted only when the save succeeds.
            if (SaveReviewArticle())
            {
                UpdateReviewArticleStatus(ReviewStatus.Accepted);
                Helpers.NotifyHelper.SetMessage("Review accepted.", "info");
            }
        }

        /// <summary>
        /// Loads the ArticleAuthor for this article and the other articles verified for the same author, if any.
        /// </summary>
        private void LoadAuthorAndOtherVerifiedArticles()
        {
            // Skips the lookup when no article was loaded, leaving _articleAuthor null.
            if(EditedArticleId > 0)
            {
                _articleAuthor = _articleService.GetArticleAuthors(EditedArticleId).FirstOrDefault();
            }

            // Always assigns a collection, empty when there is no author, so the Verified filters
            // in OnInit and publishButton_Click never run on null.
            _otherVerifiedArticles = _articleAuthor != null ? _articleService.GetArticleAuthorsByAuthorId(_articleAuthor.AuthorId) : new ArticleAuthorCollection();
        }
    }
}
