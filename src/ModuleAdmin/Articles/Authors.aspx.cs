/*
 * Runs an admin dialog that adds or edits an article author for the current site. OnInit fills the
 * country, position and author-type lists on every request. On the first load, OnLoad reads the
 * author id from the "autid" request value and copies the stored author into the form, including
 * its fixed URL and image. OnSave builds an Author from the form, checks for another author with
 * the same name, then saves the author with its fixed URL and uploads the image. The first read of
 * PositionFieldId sets _isPositionDropdown, which decides whether the position is a dropdown or
 * free text; later steps depend on that flag.
 */
using System;
using System.IO;
using System.Linq;
using System.Web.UI.WebControls;

using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;
using EvlaRix.VpMediaServiceReference;

namespace EvlaRix.ModuleAdmin.Articles
{
    public partial class Authors : DialogBase
    {
        private UserService _userService = ServiceFactory.CreateService<UserService>();
        private ArticleService _articleService = ServiceFactory.CreateService<ArticleService>();
        private SiteService _siteService = ServiceFactory.CreateService<SiteService>();
        private MediaService _mediaService = ServiceFactory.CreateService<MediaService>();
        private FieldService _fieldService = ServiceFactory.CreateService<FieldService>();
        private const string PositionFieldName = "Position";
        private const string PositionOptionOther = "Other";

        #region Properties

        /// <summary>
        /// Kept in ViewState so the edited id survives postbacks. Returns 0 when nothing has been
        /// stored, which is the case when no "autid" value was given.
        /// </summary>
        public int AuthorId
        {
            get
            {
                if (this.ViewState["AuthorId"] != null && !String.IsNullOrEmpty(this.ViewState["AuthorId"].ToString()))
                {

                    return Convert.ToInt32(this.ViewState["AuthorId"].ToString(), System.Globalization.CultureInfo.InvariantCulture);
                }
                return 0;
            }
            set
            {
                this.ViewState["AuthorId"] = value;
            }
        }

        private int _positionFieldId = 0;
        /// <summary>
        /// Looks up an enabled selectable field named "Position" for the site. Only a non-zero id
        /// is cached. When the field is missing or disabled, each read repeats the lookup, hides
        /// the dropdown and shows the text box. The first read is also what sets
        /// _isPositionDropdown to true, so code that reads that flag must run after this property.
        /// </summary>
        public int PositionFieldId
        {
            get
            {
                if (_positionFieldId == 0)
                {
                    Field fieldPosition = _fieldService.GetFieldByNameSiteIdFieldType(PositionFieldName, AdminContext.Current.Site.Id, FieldType.SelectableField);
                    if (fieldPosition != null && fieldPosition.Enabled)
                    {
                        _positionFieldId = fieldPosition.Id;
                        _isPositionDropdown = true;
                    }
                    else
                    {
                        posiotnDropdown.Visible = false;
                        txtPosition.Visible = true;
                    }
                }
                return _positionFieldId;
            }
        }
        private FieldOptionCollection _positionFieldOptionList;
        /// <summary>
        /// Cached after the first call. When no enabled Position field exists, options are still
        /// requested, using field id 0.
        /// </summary>
        public FieldOptionCollection PositionFieldOptionList
        {
            get
            {
                if (_positionFieldOptionList == null)
                {
                    _positionFieldOptionList = _fieldService.GetFieldOptions(PositionFieldId);
                }
                return _positionFieldOptionList;
            }
        }
        /// <summary>
        /// Not stored in ViewState. It is recomputed on each request through OnInit,
        /// DisplayPositions, PositionFieldOptionList and PositionFieldId.
        /// </summary>
        private bool _isPositionDropdown = false;
        #endregion Properties

        #region Events

        /// <summary>
        /// Order matters here. DisplayPositions reads PositionFieldOptionList, which fixes
        /// _isPositionDropdown before OnLoad and OnSave read it.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            DisplayCountries();
            DisplayPositions();
            DisplayAuthorTypes();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The form is filled only on the first request, so that values the user posts back are
            // not overwritten.
            if (!IsPostBack)
            {
                string id = Request["autid"];
                // An "autid" value means an existing author is being edited. Only then is the
                // fixed URL row shown.
                if (!String.IsNullOrEmpty(id))
                {
                    AuthorId = Convert.ToInt32(id, System.Globalization.CultureInfo.InvariantCulture);
                    fixedUrlRow.Visible = true;
                }
                else
                {
                    fixedUrlRow.Visible = false;
                }

                SalutationCollection salutations = _userService.GetSalutations();

                // The blank first entry with value "-1" lets the title stay empty. On save its
                // text, an empty string, becomes the title.
                ddlTitle.Items.Add(new ListItem(String.Empty, "-1"));
                foreach (Salutation salutation in salutations)
                {
                    ddlTitle.Items.Add(new ListItem(salutation.Text, salutation.Id.ToString(System.Globalization.CultureInfo.InvariantCulture)));
                }

                Author author = _articleService.GetAuthor(AuthorId);

                if (author != null)
                {
                    // Titles are matched by display text rather than id, because OnSave stores the
                    // salutation text. Every item is set explicitly so that at most the matching
                    // texts stay selected. An empty stored title matches the blank entry.
                    foreach (ListItem li in ddlTitle.Items)
                    {
                        if (li.Text == author.Title)
                        {
                            li.Selected = true;
                        }
                        else
                        {
                            li.Selected = false;
                        }
                    }

                    txtFirstName.Text = author.FirstName;
                    txtLastName.Text = author.LastName;
                    txtOrganization.Text = author.Organization;
                    txtDepartment.Text = author.Department;
                    txtProfileHtml.Text = StringHelper.FixHtmlTagErrors(author.ProfileHtml);
                    chkEnabled.Checked = author.Enabled;
                    chkHasImage.Checked = author.HasImage;
                    txtEmail.Text = author.Email;
                    txtDegree.Text = author.Degree;
                    txtSpeakerTitle.Text = author.SpeakerTitle;
                    // The author type is bound by its numeric value, matching the item values
                    // built in DisplayAuthorTypes.
                    ddlAuthorType.SelectedValue = ((int)author.AuthorType).ToString();

                    if (author.CountryId.HasValue)
                    {
                        ddlCountry.SelectedValue = author.CountryId.Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    }

                    // In dropdown mode, the stored position is matched case-insensitively against
                    // the option texts. Example: a stored "Chief Editor" with no matching option
                    // selects "Other" and shows "Chief Editor" in the text box.
                    if (_isPositionDropdown)
                    {
                        if (!String.IsNullOrEmpty(author.Position))
                        {
                            FieldOption selectedPosition = PositionFieldOptionList.FirstOrDefault(op => string.Equals(op.FieldOptionValue, author.Position, StringComparison.CurrentCultureIgnoreCase));

                            if (selectedPosition != null)
                            {
                                posiotnDropdown.SelectedValue = selectedPosition.Id.ToString(System.Globalization.CultureInfo.InvariantCulture);
                            }
                            else
                            {
                                posiotnDropdown.SelectedValue = PositionFieldOptionList.FirstOrDefault(op => string.Equals(op.FieldOptionValue, PositionOptionOther, StringComparison.CurrentCultureIgnoreCase)).Id.ToString(System.Globalization.CultureInfo.InvariantCulture);
                                txtPosition.Visible = true;
                                txtPosition.Text = author.Position;
                            }
                        }
                    }
                    else
                    {
                        txtPosition.Text = author.Position;
                    }

                    // The fixed URL is looked up by the Authors content type and the author id.
                    FixedUrl fixedUrl = _siteService.GetFixedUrl(ContentType.Authors, author.Id);
                    if (fixedUrl != null)
                    {
                        txtFixedUrl.Text = fixedUrl.Url;
                    }

                    SetAuthorImage(author);
                }
            }
        }

        #endregion Events

        #region Methods

        /// <summary>
        /// Returns true when another author on the site (a different Id) has exactly the same first
        /// and last name; the == comparison is case-sensitive. Returns false again when the joined
        /// name equals duplicateAuthor.Value, which OnSave stores after a warning. Example: after a
        /// warning for "Ann" "Lee", the value is "AnnLee", so a second Save with that name passes.
        /// </summary>
        private bool IsAuthorAlreadyExists(int editedAuthorId, string firstName, string lastName)
        {
            bool result = false;

            AuthorCollection getArticleAuthorsAll = _articleService.GetAuthors(AdminContext.Current.Site.Id);

            Author art = getArticleAuthorsAll.FirstOrDefault(articleAuthor => articleAuthor.FirstName == firstName &&
                articleAuthor.LastName == lastName &&
                articleAuthor.Id != editedAuthorId);
            if (art != null)
            {
                result = true;

                string fullName = firstName + lastName;
                if (fullName.Equals(duplicateAuthor.Value))
                {
                    result = false;
                }
            }
            return result;
        }

        public override void OnSave()
        {
            base.OnSave();

            // A new Author is filled from the form. AuthorId (0 for a new author) tells the save
            // which record is meant.
            Author author = new Author();

            author.Id = AuthorId;
            author.SiteId = AdminContext.Current.Site.Id;
            author.FirstName = txtFirstName.Text.Trim();
            author.LastName = txtLastName.Text.Trim();
            author.Title = ddlTitle.SelectedItem.Text;
            author.Organization = txtOrganization.Text.Trim();
            if (_isPositionDropdown)
            {
                // When "Other" is chosen (case-insensitive), the untrimmed free text is stored.
                // Otherwise the option text itself is stored, not its id.
                author.Position = string.Equals(posiotnDropdown.SelectedItem.Text, PositionOptionOther, StringComparison.InvariantCultureIgnoreCase) ? txtPosition.Text : posiotnDropdown.SelectedItem.Text;
            }
            else
            {
                author.Position = txtPosition.Text.Trim();
            }
            author.Department = txtDepartment.Text.Trim();
            author.ProfileHtml = txtProfileHtml.Text;
            author.Enabled = chkEnabled.Checked;
            author.HasImage = chkHasImage.Checked;
            author.Email = txtEmail.Text;
            // The value is a country Id, bound by DisplayCountries.
            author.CountryId = int.Parse(ddlCountry.SelectedValue, System.Globalization.CultureInfo.InvariantCulture);
            author.Degree = txtDegree.Text.Trim();
            author.SpeakerTitle = txtSpeakerTitle.Text.Trim();
            
            // If the selected value does not parse, TryParse leaves 0, so the author type becomes
            // the enum member with value 0.
            int authorType = 0;
            int.TryParse(ddlAuthorType.SelectedValue, out authorType);
            author.AuthorType = (AuthorType)authorType;

            if (!IsAuthorAlreadyExists(author.Id, author.FirstName, author.LastName))
            {
                try
                {
                    // The fixed URL is built from the trimmed text before saving. The image is
                    // uploaded only after SaveAuthor returns, using author.Id as it stands then.
                    // Only DataException is turned into an error message; other exceptions are not
                    // caught.
                    FixedUrl fixedUrl = _articleService.GetAuthorFixedUrl(author.Id, author.SiteId, txtFixedUrl.Text.Trim());
                    _articleService.SaveAuthor(author, fixedUrl);
                    UploadImage(author.Id);

                    string eventMessage = "The author '" + author.FullName + "' saved.";

                    OnDialogEvent(this, DialogEventResult.Saved, eventMessage, true);
                }
                catch (DataException)
                {
                    string eventMessage = "The author '" + author.FullName + "' save failed.";
                    OnDialogEvent(this, DialogEventResult.Error, eventMessage);
                }
            }
            else
            {
                // Remembering the joined name lets the next Save with the same first and last name
                // skip the duplicate check. This is how the user confirms the warning.
                duplicateAuthor.Value = author.FirstName + author.LastName;
                string eventMessage = "The author name'" + author.FirstName + " " + author.LastName + "' already exists. To continue changes press Save, to exit Cancel.";
                OnDialogEvent(this, DialogEventResult.ErrorIgnored, eventMessage);
            }
        }

        #region Overrides

        public override string Title
        {
            get
            {
                return "Add/Edit Author";
            }
        }

        #endregion Overrides

        #region Utilities

        /// <summary>
        /// Nothing is uploaded unless a file was chosen and HasImage is checked. The file name sent
        /// is the site code, the content id is the author id, and the extension comes from the
        /// uploaded file. Unchecking resize sends only the Small and Template sizes. Otherwise the
        /// configured sizes for the Authors content type are sent, converted to their integer
        /// values.
        /// </summary>
        private void UploadImage(int authorId)
        {
            // Upload image and save image size to DB 
            if (fuImage.HasFile && chkHasImage.Checked)
            {
                string contentId = authorId.ToString(System.Globalization.CultureInfo.InvariantCulture);
                string fileName = AdminContext.Current.Site.Code;
                string fileExt = Path.GetExtension(fuImage.FileName);
                using (VpMediaService service = new VpMediaService())
                {
                    service.AuthenticationValue = new Authentication()
                    {
                        Token = Configuration.GetMediaSiteAuthToken()
                    };

                    var imageSizes = !chkResizeImage.Checked ? new[] { ThumbImagesSize.Small, ThumbImagesSize.Template } : _mediaService.GetImageSizesForContentType(ContentType.Authors);

                    service.UploadContentImageWithFileNameExtensionAndSizes(fileName, (int)ContentType.Authors, fuImage.FileBytes, contentId, fileExt, imageSizes.Select(v => (int)v).ToArray());
                }
            }
        }

        /// <summary>
        /// The image URL is the Authors media path, then the author id, then the service's default
        /// image extension, so id 42 gives a path ending in 42 plus that extension. CacheBust
        /// changes the URL so a newly uploaded image is not served from cache.
        /// </summary>
        private void SetAuthorImage(Author author)
        {
            MediaService service = ServiceFactory.CreateService<MediaService>();
            string authorMediaPath = service.GetContentTypeMediaPath(AdminContext.Current.Site, ContentType.Authors);
            string authorImgPath = authorMediaPath + author.Id + service.DefaultImageExtension;
            imgAuthor.ImageUrl = PathHelper.CacheBust(authorImgPath);
        }

        /// <summary>
        /// Only enabled countries are listed, shown by Name with Id as the value.
        /// </summary>
        private void DisplayCountries()
        {
            CountryCollection countries = _userService.GetEnabledCountries();

            ddlCountry.DataTextField = "Name";
            ddlCountry.DataValueField = "Id";
            ddlCountry.DataSource = countries;
            ddlCountry.DataBind();
        }

        /// <summary>
        /// Reading PositionFieldOptionList here runs the PositionFieldId lookup, which sets
        /// _isPositionDropdown before the check below. The list is bound only in dropdown mode.
        /// </summary>
        private void DisplayPositions()
        {
            posiotnDropdown.DataTextField = "FieldOptionValue";
            posiotnDropdown.DataValueField = "Id";
            posiotnDropdown.DataSource = PositionFieldOptionList;
            if (_isPositionDropdown)
            {
                posiotnDropdown.DataBind();
            }
        }

        /// <summary>
        /// One item is added per AuthorType member, with the member name as text and its integer
        /// value as the item value.
        /// </summary>
        private void DisplayAuthorTypes()
        {
            foreach (int val in Enum.GetValues(typeof(AuthorType)))
            {
                string text = Enum.GetName(typeof(AuthorType), val);
                ddlAuthorType.Items.Add(new ListItem(text, val.ToString()));
            }
        }

        #endregion Utilities

        #endregion Methods

        /// <summary>
        /// The free-text box is shown only while the selected option text is "Other", compared
        /// case-insensitively.
        /// </summary>
        protected void posiotnDropdown_SelectedIndexChanged(object sender, EventArgs e)
        {
            txtPosition.Visible = string.Equals(posiotnDropdown.SelectedItem.Text, PositionOptionOther, StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
