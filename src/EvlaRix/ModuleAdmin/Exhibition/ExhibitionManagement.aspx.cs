/*
 * Backs an admin dialog that creates or edits one exhibition. On the first request it fills the
 * form from the stored exhibition and its fixed URL when an id is known. On save it validates the
 * input, uploads any new logo through the media web service, copies the form into the exhibition
 * entity, builds its fixed URL and persists both in one service call. The exhibition id lives in
 * ViewState and falls back to the exid query value. Validation leaves the parsed article id in a
 * field that the save step reads afterwards, so the two must run in that order.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Web.Services.Protocols;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;

namespace EvlaRix.ModuleAdmin.Exhibition
{
    public class ExhibitionManagement : VerticalPlatform.Admin.Web.UI.DialogBase
    {
        #region Private Members

        private readonly ExhibitionService _exhibitionService = ServiceFactory.CreateService<ExhibitionService>();
        private readonly ArticleService _articleService = ServiceFactory.CreateService<ArticleService>();
        private readonly SiteService _siteService = ServiceFactory.CreateService<SiteService>();
        private readonly PageService _pageService = ServiceFactory.CreateService<PageService>();
        private readonly MediaService _mediaService = ServiceFactory.CreateService<MediaService>();
        /// <summary>
        /// One format is used both to display and to parse the start and end dates, always with the
        /// invariant culture, so the text written to the boxes on load parses back unchanged on
        /// save.
        /// </summary>
        private const string CalendarDateFormat = "MM/dd/yyyy";

        private string _title;
        /// <summary>
        /// ValidateData fills this as a side effect of parsing the article box, and OnSave copies
        /// it into the exhibition, so it only holds a checked value after ValidateData has returned
        /// true in the same request.
        /// </summary>
        private int _articleId;

        /// <summary>
        /// A value stored in ViewState wins; otherwise the exid query value is parsed; otherwise
        /// the result is 0, which every caller in this class treats as a new exhibition.
        /// </summary>
        private int ExhibitionId
        {
            get
            {
                int exhibitionId = 0;
                if (ViewState["ExhibitionId"] != null)
                {
                    exhibitionId = Convert.ToInt32(ViewState["ExhibitionId"], CultureInfo.InvariantCulture);
                }
                else
                {
                    if (!string.IsNullOrEmpty(Request.QueryString["exid"]))
                    {
                        exhibitionId = int.Parse(Request.QueryString["exid"], CultureInfo.InvariantCulture);
                    }
                }
                return exhibitionId;
            }

            set
            {
                // This is set after a successful save, so later postbacks of the same dialog use
                // the saved id even when the query string had none.
                ViewState["ExhibitionId"] = value;
            }
        }

        #endregion

        #region Protected Members

        protected TextBox txtName;
        protected RequiredFieldValidator rfvName;
        protected TextBox txtTitle;
        protected RequiredFieldValidator rfvTitle;
        protected TextBox txtFixedUrl;
        protected RequiredFieldValidator rfvFixedUrl;
        protected RegularExpressionValidator revFixedUrl;
        protected TextBox txtDescription;
        protected TextBox txtArticleId;
        protected RequiredFieldValidator rfvArticle;
        protected TextBox txtStartDate;
        protected RequiredFieldValidator rfvStartDate;
        protected TextBox txtEndDate;
        protected RequiredFieldValidator rfvEndDate;
        protected CheckBox chkEnabled;
        protected Image imgLogo;
        protected FileUpload fuLogo;
        protected RequiredFieldValidator rfvLogo;
        protected ValidationSummary vsExhibition;

        #endregion

        #region Protected Methods

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Form fields are filled only on the first request; on postbacks the controls keep the
            // values the user typed.
            if (!IsPostBack)
            {
                DisplayExhibitionData();
            }

            // The title is recomputed on every request from the resolved id, where a positive id
            // means edit.
            if (ExhibitionId > 0)
            {
                _title = "Edit exhibition";
            }
            else
            {
                _title = "Add exhibition";
            }
        }

        /// <summary>
        /// When the id is positive, the stored exhibition is copied into the controls; if the
        /// service returns null the fields stay empty. The fixed URL display runs in both cases.
        /// </summary>
        private void DisplayExhibitionData()
        {
            if (ExhibitionId > 0)
            {
                VerticalPlatform.Core.Data.Entities.Exhibition exhibition = _exhibitionService.GetExhibition(ExhibitionId);
                if (exhibition != null)
                {
                    txtName.Text = exhibition.Name;
                    txtTitle.Text = exhibition.Title;
                    txtDescription.Text = exhibition.Description;
                    txtStartDate.Text = exhibition.StartDate.ToString(CalendarDateFormat, CultureInfo.InvariantCulture);
                    txtEndDate.Text = exhibition.EndDate.ToString(CalendarDateFormat, CultureInfo.InvariantCulture);
                    
                    // The media service builds the image URL from the site, the content type and
                    // the stored logo name, and PathHelper.CacheBust then adjusts it.
                    imgLogo.ImageUrl = PathHelper.CacheBust(_mediaService.GetContentImage(AdminContext.Current.Site, ContentType.Exhibition, exhibition.LogoName));
                    // An existing exhibition already has a logo, so uploading one becomes optional
                    // when editing; a new exhibition still needs a file.
                    rfvLogo.Enabled = false;
                    imgLogo.ToolTip = exhibition.Name;
                    imgLogo.Visible = true;
                    chkEnabled.Checked = exhibition.Enabled;
                    txtArticleId.Text = exhibition.ArticleId.ToString(CultureInfo.InvariantCulture);
                }
            }
            else
            {
                imgLogo.Visible = false;
            }
            DisplayExhibitionFixedUrl();
        }

        /// <summary>
        /// The fixed URL box and its two validators are enabled only for an existing exhibition;
        /// for a new one they are disabled, so an empty box does not block the form.
        /// </summary>
        private void DisplayExhibitionFixedUrl()
        {
            if (ExhibitionId > 0)
            {
                FixedUrl fixedUrl = _siteService.GetFixedUrl(ContentType.Exhibition, ExhibitionId);
                if (fixedUrl != null)
                {
                    txtFixedUrl.Text = fixedUrl.Url;
                }
                txtFixedUrl.Enabled = true;
                rfvFixedUrl.Enabled = true;
                revFixedUrl.Enabled = true;
            }
            else
            {
                txtFixedUrl.Enabled = false;
                rfvFixedUrl.Enabled = false;
                revFixedUrl.Enabled = false;
            }
        }

        /// <summary>
        /// The stored record is updated when one exists, otherwise a new one is created, and in
        /// both cases its URL comes from the text box. It returns null after raising an error when
        /// the site has no page named Exhibition, and OnSave then stops without saving.
        /// </summary>
        private FixedUrl GetExhibitionFixedUrl()
        {
            FixedUrl exhibitionUrl = null;
            if (ExhibitionId > 0)
            {
                exhibitionUrl = _siteService.GetFixedUrl(ContentType.Exhibition, ExhibitionId);
            }
            if (exhibitionUrl == null)
            {
                exhibitionUrl = new FixedUrl { Url = txtFixedUrl.Text };
            }
            else
            {
                exhibitionUrl.Url = txtFixedUrl.Text;
            }
            exhibitionUrl.ContentType = ContentType.Exhibition;
            exhibitionUrl.SiteId = AdminContext.Current.Site.Id;
            exhibitionUrl.Enabled = true;
            try
            {
                // The URL is linked to the site's page named "Exhibition"; the page service
                // signals that such a page is missing with a DataException.
                exhibitionUrl.PageId = _pageService.GetPageIdForSiteByName(AdminContext.Current.Site.Id, "Exhibition");
            }
            catch (DataException)
            {
                OnDialogEvent(this, VerticalPlatform.Admin.Web.UI.DialogEventResult.Error, "Exhibition page is not added to the site. Please add the exhibition page to the site and continue.");
                return null;
            }
            return exhibitionUrl;
        }

        /// <summary>
        /// Every input is checked and all failures are gathered into one message, raised as a
        /// single dialog error so the user sees every problem at once. Messages are appended with
        /// no separator. It returns false if any check failed.
        /// </summary>
        private bool ValidateData()
        {
            StringBuilder sbErrors = new StringBuilder();
            bool isValid = true;
            try
            {
                // Text that is not an integer is reported as no article selected. A number must
                // name an article that exists and belongs to the current site.
                if (int.TryParse(txtArticleId.Text, out _articleId))
                {
                    Article article = _articleService.GetArticle(_articleId);
                    if (article == null)
                    {
                        sbErrors.Append("Please enter existing article.");
                        isValid = false;
                    }
                    else
                    {
                        if (article.SiteId != AdminContext.Current.Site.Id)
                        {
                            sbErrors.Append("Provided article '" + article.Title + "' is not valid for current site.");
                            isValid = false;
                        }
                    }
                }
                else
                {
                    sbErrors.Append("Please select a article.");
                    isValid = false;
                }
            }
            catch (DataException)
            {
                // A DataException from the article lookup is reported as an invalid article rather
                // than escaping the page.
                sbErrors.Append("Please enter a valid article.");
                isValid = false;
            }
            // The logo is checked only when a file was chosen: it must have content, and its
            // extension must be one the media service accepts as an image.
            string fileName = fuLogo.FileName;
            if (fileName.Length > 0)
            {
                if (fuLogo.FileContent.Length == 0)
                {
                    sbErrors.Append("Uploaded file is empty.");
                    isValid = false;
                }
                else
                {
                    if (!_mediaService.CheckForValidImageExtension(Path.GetExtension(fileName)))
                    {
                        sbErrors.Append("Provided file's file type is not a valid image type.");
                        isValid = false;
                    }
                }
            }
            bool isStartDateValid = ValidateDateTime(txtStartDate.Text);
            if (!isStartDateValid)
            {
                sbErrors.Append("Please enter valid Start Date.");
                isValid = false;
            }
            
            bool isEndDateValid = ValidateDateTime(txtEndDate.Text);
            if (!isEndDateValid)
            {
                sbErrors.Append("Please enter valid End Date.");
                isValid = false;
            }
            
            // The order of the dates is compared only when both parsed, because CompareDates uses
            // ParseExact and would throw on bad text.
            if (isStartDateValid && isEndDateValid)
            {

            if (!CompareDates(txtStartDate.Text, txtEndDate.Text))
            {
                sbErrors.Append("End Date should be greater than the Start Date.");
                isValid = false;
            }
            }
            // The length limits come from the MaxLength set on each text box.
            if (txtDescription.Text.Length > txtDescription.MaxLength)
            {
                sbErrors.Append("Provided description should be less than " + txtDescription.MaxLength + " characters.");
                isValid = false;
            }

            if (txtTitle.Text.Length > txtTitle.MaxLength)
            {
                sbErrors.Append("Provided title should be less than " + txtTitle.MaxLength + " characters.");
                isValid = false;
            }

            if (!isValid)
            {
                OnDialogEvent(this, VerticalPlatform.Admin.Web.UI.DialogEventResult.Error, sbErrors.ToString());
            } 
           return isValid;
        }
        /// <summary>
        /// It returns true when the text matches the calendar format exactly in the invariant
        /// culture; the parsed value is discarded.
        /// </summary>
        private bool ValidateDateTime(string date)
        {
            bool isValidDate = false;
            DateTime dtDate;
            dtDate = new DateTime();
            if (DateTime.TryParseExact(date, CalendarDateFormat,
                CultureInfo.InvariantCulture, DateTimeStyles.None, out dtDate))
            {
                isValidDate = true;
            }
            return isValidDate;
        }
        /// <summary>
        /// Only the date parts are compared, with &gt;=, so an end date equal to the start date
        /// passes. Both strings must already have passed ValidateDateTime.
        /// </summary>
        private bool CompareDates(string startDate, string endDate)
        {
            bool isDateWithinRange = false;
            DateTime startDateTime = DateTime.ParseExact(startDate, CalendarDateFormat, CultureInfo.InvariantCulture);
            DateTime endDateTime = DateTime.ParseExact(endDate, CalendarDateFormat, CultureInfo.InvariantCulture);
            if (endDateTime.Date >= startDateTime.Date)
            {
                isDateWithinRange = true;
            }
            return isDateWithinRange;
        }
        /// <summary>
        /// The chosen logo is sent to the media web service, and its original file name is returned
        /// through fileName. With no file, or an empty one, nothing is sent and it returns true
        /// with an empty name, which OnSave reads as keep the stored logo.
        /// </summary>
        private bool SaveExhibitionLogo(out string fileName)
        {
            fileName = string.Empty;
            bool isSuccess = true;

            if (fuLogo.FileName.Length > 0 && fuLogo.FileContent.Length > 0)
            {
                try
                {
                    fileName = fuLogo.FileName;
                    // The service takes the base name and the extension separately: "logo.png" is
                    // sent as "logo" and ".png".
                    string justFileName = Path.GetFileNameWithoutExtension(fileName);
                    string justExtension = Path.GetExtension(fileName);

                    string siteCode = AdminContext.Current.Site.Code;

                    using (VpMediaServiceReference.VpMediaService mediaServiceProxy = new VpMediaServiceReference.VpMediaService())
                    {
                        // Each call authenticates with the media site token read from
                        // configuration.
                        mediaServiceProxy.AuthenticationValue = new VpMediaServiceReference.Authentication {Token = Configuration.GetMediaSiteAuthToken()};
                        mediaServiceProxy.UploadContentImageWithFileNameAndExtension(siteCode,
                                                                                     (int)ContentType.Exhibition,
                                                                                     fuLogo.FileBytes, justFileName,
                                                                                     justExtension,
                                                                                     false);
                    }
                }
                catch (ArgumentNullException)
                {
                    fileName = string.Empty;
                    isSuccess = false;
                    OnDialogEvent(this, VerticalPlatform.Admin.Web.UI.DialogEventResult.Error, "Exhibition '" + txtName.Text + "' logo save failed.");
                }
                catch (ObjectDisposedException)
                {
                    fileName = string.Empty;
                    isSuccess = false;
                    OnDialogEvent(this, VerticalPlatform.Admin.Web.UI.DialogEventResult.Error, "Exhibition '" + txtName.Text + "' logo save failed.");
                }
                catch (SoapException)
                {
                    fileName = string.Empty;
                    isSuccess = false;
                    OnDialogEvent(this, VerticalPlatform.Admin.Web.UI.DialogEventResult.Error, "Exhibition '" + txtName.Text + "' logo save failed.");
                }
            }

            return isSuccess;
        }
        #endregion

        /// <summary>
        /// This returns the dialog title chosen in OnLoad.
        /// </summary>
        public override string Title
        {
            get
            {
                return _title;
            }
        }

        /// <summary>
        /// The steps run in a fixed order: validation first, which also fills _articleId, then the
        /// logo upload, then the entity and its fixed URL, then one save call. If the site has no
        /// Exhibition page, the save stops after the logo has already been uploaded.
        /// </summary>
        public override void OnSave()
        {
            if (ValidateData())
            {
                string fileName = string.Empty;
                if (SaveExhibitionLogo(out fileName))
                {
                    try
                    {
                        VerticalPlatform.Core.Data.Entities.Exhibition exhibition;
                        if (ExhibitionId > 0)
                        {
                            exhibition = _exhibitionService.GetExhibition(ExhibitionId);
                        }
                        else
                        {
                            // A new entity keeps Id 0 here; the id read back after saving is what
                            // gets stored in ExhibitionId.
                            exhibition = new VerticalPlatform.Core.Data.Entities.Exhibition();
                            exhibition.Id = ExhibitionId;
                        }

                        exhibition.SiteId = AdminContext.Current.Site.Id;
                        exhibition.Name = txtName.Text;
                        exhibition.Title = txtTitle.Text;
                        exhibition.Description = txtDescription.Text;
                        exhibition.StartDate = DateTime.ParseExact(txtStartDate.Text, CalendarDateFormat, CultureInfo.InvariantCulture);
                        exhibition.EndDate = DateTime.ParseExact(txtEndDate.Text, CalendarDateFormat, CultureInfo.InvariantCulture);
                        // The logo name is overwritten only when a new file was uploaded, so
                        // editing without a file keeps the old logo.
                        if (!string.IsNullOrEmpty(fileName))
                        {
                            exhibition.LogoName = fileName;
                        }
                        exhibition.ArticleId = _articleId;
                        exhibition.Enabled = chkEnabled.Checked;
                        FixedUrl exhibitionUrl = GetExhibitionFixedUrl();
                        if (exhibitionUrl == null)
                        {
                            return;
                        }
                        // The exhibition and its fixed URL are handed over together. A
                        // DataException from this call or the earlier reads is reported as a save
                        // failure.
                        _exhibitionService.SaveExhibitionInformation(exhibition, exhibitionUrl);
                        ExhibitionId = exhibition.Id;
                        OnDialogEvent(this, VerticalPlatform.Admin.Web.UI.DialogEventResult.Ok, "Exhibition '" + txtName.Text + "' saved.", true);
                    }
                    catch (DataException)
                    {
                        OnDialogEvent(this, VerticalPlatform.Admin.Web.UI.DialogEventResult.Error, "Exhibition '" + txtName.Text + "' save failed.");
                    }
                }
            }
        }
    }
}
