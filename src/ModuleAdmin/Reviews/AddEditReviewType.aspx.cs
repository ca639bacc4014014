/*
 * Builds the add/edit dialog for a review type. The review type's id comes from the "rtid" query
 * value, and a missing value means a new type is being added. OnInit fixes the id and the title.
 * OnLoad fills the article type and template dropdowns and, when editing, fills the fields from
 * the stored review type; the template dropdown is rebuilt whenever the article type changes.
 * Validate checks the dropdown placeholders and the tracking e-mail list. OnSave copies the fields
 * onto a new or loaded entity, fills empty e-mail templates with defaults, saves it, and then
 * sends any image to the media service under the saved id.
 */
using System;
using System.Globalization;
using System.Net.Mail;
using System.Web;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core.Templating;
using EvlaRix.Helpers;
using EvlaRix.VpMediaServiceReference;

namespace EvlaRix.ModuleAdmin.Reviews
{
    using ReviewType = VerticalPlatform.Core.Data.Entities.ReviewType;

    public class AddEditReviewType : DialogBase
    {
        private ArticleService _articleService = ServiceFactory.CreateService<ArticleService>();
        private MediaService _mediaService = ServiceFactory.CreateService<MediaService>();
        private string _title;
        /// <summary>
        /// Zero means a new review type; it is set only in OnInit from "rtid" and read by OnLoad
        /// and OnSave.
        /// </summary>
        private int _reviewTypeId;

        protected TextBox reviewTypeName;
        protected RequiredFieldValidator reviewTypeValidator;
        protected TextBox reviewTitle;
        protected RequiredFieldValidator reviewTitleValidator;
        protected TextBox description;
        protected TextBox sortOrder;
        protected RegularExpressionValidator sortOrderValidator;
        protected CheckBox enabled;
        protected DropDownList articleTypes;
        protected HyperLink articleTypesLink;
        protected DropDownList articleTemplateList;
        protected HyperLink HyperLink1;
        protected CheckBox hasImage;
        protected Image reviewTypeImage;
        protected HiddenField hasImageHidden;
        protected HiddenField imageNameHidden;
        protected FileUpload reviewTypeImageFileUpload;
        protected TextBox reviewTrackingEmail;

        public override string Title
        {
            get
            {
                return _title;
            }
        }

        public override void OnSave()
        {
            ReviewType newReviewType = null;

            // A zero id (no "rtid" on the request) creates a fresh entity bound to the current
            // admin site; otherwise the stored entity is loaded and overwritten field by field.
            if (_reviewTypeId == 0)
            {
                newReviewType = new ReviewType();
                newReviewType.SiteId = VerticalPlatform.Admin.Web.AdminContext.Current.Site.Id;
            }
            else
            {
                newReviewType = _articleService.GetReviewTypeByReviewTypeId(_reviewTypeId);
            }

            // Both values are entity ids bound into the dropdowns; the "-1" placeholders are the
            // entries Validate rejects.
            var articleTypeId = int.Parse(articleTypes.SelectedValue, CultureInfo.InvariantCulture);
            var articleTemplateId = int.Parse(articleTemplateList.SelectedValue, CultureInfo.InvariantCulture);

            // The review type stores the id of the article-type/template pair rather than the two
            // ids; PopulateTemplateList offers only articles for which this pair exists.
            newReviewType.ArticleTypeTemplateId = _articleService.GetArticleTypeTemplate(articleTypeId, articleTemplateId).Id;
            newReviewType.Description = description.Text;
            newReviewType.Name = reviewTypeName.Text;
            newReviewType.Title = reviewTitle.Text;
            newReviewType.Enabled = enabled.Checked;
            newReviewType.HasImage = hasImage.Checked;
            newReviewType.ReviewTrackingEmails = reviewTrackingEmail.Text;
            
            int order;
            // Text that does not parse as an int, including an empty box, is stored as 0; for
            // example "abc" gives SortOrder 0.
            newReviewType.SortOrder = int.TryParse(sortOrder.Text, out order) ? order : 0;

            //initialize email content associated with the review type
            if (string.IsNullOrEmpty(newReviewType.ConfirmationEmailTemplate))
            {
                // Defaults are applied only when a template is empty, so templates already edited
                // in the email designer survive an edit of the review type, while a new type
                // starts with both defaults.
                newReviewType.ConfirmationEmailTemplate = ScriptingContent.GetDefaultReviewConfirmationEmailTemplate();
            }

            if (string.IsNullOrEmpty(newReviewType.PublishedEmailTemplate))
            {
                newReviewType.PublishedEmailTemplate = ScriptingContent.GetDefaultReviewPublishedEmailTemplate();
            }

            _articleService.SaveReviewType(newReviewType);

            OnDialogEvent(this, DialogEventResult.OK, "Review Type '" + newReviewType.Title + "' saved.", true);

            // Image calls need the id assigned by SaveReviewType, so they run only once it is
            // positive.
            if (newReviewType.Id > 0)
            {
                // In both branches an image is sent only when the HasImage box is checked;
                // SaveImage then chooses between uploading the posted bytes and requesting
                // standard sizes.
                if (reviewTypeImageFileUpload.HasFile || hasImageHidden.Value == "true")
                {
                    if (hasImage.Checked)
                    {
                        SaveImage(newReviewType.Id);
                    }
                }
                else
                {
                    if (hasImage.Checked)
                    {
                        SaveImage(newReviewType.Id);
                    }
                }

                // Restores the temporary preview from the hidden fields for the page rendered
                // after the save.
                DisplayReviewTypeImage();
            }
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // A non-numeric "rtid" makes Convert.ToInt32 throw FormatException before any control
            // is filled.
            string rtid = Request["rtid"];

            if (!string.IsNullOrEmpty(rtid))
            {
                _reviewTypeId = Convert.ToInt32(rtid, CultureInfo.InvariantCulture);
                _title = "Edit Review Type";
            }
            else
            {
                _title = "Add Review Type";
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Controls are filled only on the first request; on postbacks they keep their posted
            // values and only the temporary preview is restored.
            if (IsPostBack == false)
            {
                PopulateArticleType();

                string rtid = Request["rtid"];
                if (!string.IsNullOrEmpty(rtid))
                {
                    ReviewType reviewType = _articleService.GetReviewTypeByReviewTypeId(_reviewTypeId);

                    if (reviewType != null)
                    {
                        ArticleTypeTemplate articleTypeTemplate = _articleService.GetArticleTypeTemplate(reviewType.ArticleTypeTemplateId);

                        reviewTypeName.Text = reviewType.Name;
                        enabled.Checked = reviewType.Enabled;
                        hasImage.Checked = reviewType.HasImage;
                        reviewTitle.Text = reviewType.Title;
                        description.Text = reviewType.Description;
                        // The article type is selected before PopulateTemplateList rebuilds the
                        // template list for it, and the template can be selected only after that
                        // list exists.
                        articleTypes.SelectedValue = articleTypeTemplate.ArticleTypeId.ToString(CultureInfo.InvariantCulture);
                        reviewTrackingEmail.Text = reviewType.ReviewTrackingEmails;
                        PopulateTemplateList(articleTypeTemplate.ArticleTypeId);
                        articleTemplateList.SelectedValue = articleTypeTemplate.TemplateId.ToString(CultureInfo.InvariantCulture);
                        sortOrder.Text = reviewType.SortOrder.ToString(CultureInfo.InvariantCulture);

                        // A stored image is shown through the media service URL; a newly uploaded
                        // one is shown through DisplayReviewTypeImage instead.
                        if (reviewType.HasImage)
                        {
                            reviewTypeImage.ImageUrl = GetImageUrl(reviewType.Id);
                            reviewTypeImage.Visible = true;
                        }
                    }
                }
            }
            else
            {
                DisplayReviewTypeImage();
            }
        }

        private void DisplayReviewTypeImage()
        {
            // The hidden fields carry the "true" flag and the name of a temporary uploaded file;
            // the preview points at that temporary file through a cache-busted path.
            if (hasImageHidden.Value == "true")
            {
                string imageName = imageNameHidden.Value;
                reviewTypeImage.ImageUrl = FileUploadHelper.GetTemporaryFileVirtualPathCacheBusted(imageName);
                reviewTypeImage.Visible = true;
            }
        }

        /// <summary>
        /// Returns true when a media call was made: an upload when the request carries a file,
        /// otherwise a request for standard image sizes when the id is positive. OnSave ignores the
        /// result.
        /// </summary>
        private bool SaveImage(int reviewTypeId)
        {
            bool result = false;
            string siteCode = AdminContext.Current.Site.Code;

            using (VpMediaService service = new VpMediaService())
            {
                // Every call on the media web service carries the site's configured authentication
                // token.
                service.AuthenticationValue = new Authentication()
                {
                    Token = Configuration.GetMediaSiteAuthToken()
                };

                if (reviewTypeImageFileUpload.HasFile)
                {
                    // The posted file bytes are stored as the content image of this review type.
                    service.UploadContentImage(siteCode, (int)ContentType.ReviewType, reviewTypeId, reviewTypeImageFileUpload.FileBytes, true);
                    result = true;
                }
                else
                {
                    if (reviewTypeId > 0)
                    {
                        // Without a posted file, the media service is asked to create the standard
                        // image sizes for this review type's content image.
                        service.CreateStandardContentImageSizes(siteCode, (int)ContentType.ReviewType, reviewTypeId);
                        result = true;
                    }
                }
            }

            return result;
        }

        private string GetImageUrl(int reviewId)
        {
            string productImageUrl = string.Empty;
            // Ids of zero or below yield an empty string, which leaves the Image control without a
            // URL.
            if (reviewId > 0)
            {
                var imageUrl = _mediaService.GetContentImage(AdminContext.Current.Site, ContentType.ReviewType, reviewId);
                // Cache busting makes the browser fetch the image again after it has been
                // replaced.
                productImageUrl = PathHelper.CacheBust(imageUrl);
            }

            return productImageUrl;
        }

        private void PopulateArticleType()
        {
            // The "-1" placeholder is added before binding; Validate rejects it on save.
            articleTypes.Items.Add(new ListItem("- Select Article Type -", "-1"));
            ArticleTypeCollection articleTypeCollection = _articleService.GetArticleTypes(AdminContext.Current.Site.Id);
            articleTypes.DataSource = articleTypeCollection;
            // Each entry shows an article type's name and posts back its Id, which OnSave and the
            // template list parse as an int.
            articleTypes.DataTextField = "ArticleTypeName";
            articleTypes.DataValueField = "Id";
            articleTypes.DataBind();
        }

        protected void articleTypeList_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The placeholder parses to -1 and is passed on like any other id.
            int articleTypeId = int.Parse(articleTypes.SelectedValue, CultureInfo.InvariantCulture);
            PopulateTemplateList(articleTypeId);
        }

        private void PopulateTemplateList(int articleTypeId)
        {
            // Template options are the site's articles of the given type, keyed by article Id.
            ArticleCollection articles = _articleService.GetArticles(AdminContext.Current.Site.Id, articleTypeId, true);
            // Keeps only articles that form an article-type template with this type, with one
            // service lookup per article. For example, with articles 10 and 11 where only 10 has a
            // template, the list shows the placeholder and 10.
            articles.RemoveAll(a => _articleService.GetArticleTypeTemplate(articleTypeId, a.Id) == null);
            articleTemplateList.DataSource = articles;
            articleTemplateList.DataTextField = "Title";
            articleTemplateList.DataValueField = "Id";
            articleTemplateList.DataBind();
            // Inserted after DataBind, which replaces the items, so the placeholder stays on top
            // after every rebuild.
            articleTemplateList.Items.Insert(0, new ListItem("- Select Article Template -", "-1"));
        }

        public override bool Validate()
        {
            // Starts from the page validators' result; each later check can only clear the flag
            // and add its own message, so several errors can be reported together.
            bool isValidated = base.Validate();

            if (articleTypes.SelectedValue == "-1")
            {
                isValidated = false;
                OnDialogEvent(this, DialogEventResult.ValidationError, "Please select an article type.");
            }

            if (articleTemplateList.SelectedValue == "-1")
            {
                isValidated = false;
                OnDialogEvent(this, DialogEventResult.ValidationError, "Please select an article template.");
            }

            if (!string.IsNullOrEmpty(reviewTrackingEmail.Text))
            {
                // The field is a comma-separated list, and each part must be accepted by
                // MailAddress.
                var emails = reviewTrackingEmail.Text.Split(',');
                foreach (var email in emails)
                {
                    try
                    {
                        var validEmail = new MailAddress(email);
                    }
                    catch (FormatException)
                    {
                        isValidated = false;
                        OnDialogEvent(this, DialogEventResult.ValidationError, "Incorrect email address: " + email);
                        break;
                    }
                }
            }

            return isValidated;
        }
    }
}
