/*
 * Add-or-edit dialog for one exhibition category, covering its name, description, enabled flag,
 * sort order, optional logo and fixed URL. ExhibitionCategoryId is the shared state: zero means
 * add mode, and a positive id means edit mode. On the first request OnInit fills the controls from
 * the stored category and enables the fixed URL box only in edit mode. OnSave runs in a fixed
 * order: ValidateData, then SaveExhibitionCategoryLogo, then it copies the form into the entity
 * and builds the fixed URL, then it saves both in one service call. A failing step reports through
 * OnDialogEvent and nothing after it runs. After a save, the new id goes into view state, so later
 * postbacks of the same dialog treat the record as existing.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Web.Services.Protocols;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;
using EvlaRix.VpMediaServiceReference;

namespace EvlaRix.ModuleAdmin.Exhibition
{
    public partial class ExhibitionCategory : DialogBase
    {
        #region Instance variable

        /// <summary>
        /// Each service comes from the factory once per control instance. _mediaService is used
        /// only to build the logo URL and to check extensions. The upload itself goes through the
        /// separate web-service proxy in SaveExhibitionCategoryLogo.
        /// </summary>
        private readonly ExhibitionService _exhibitionService = ServiceFactory.CreateService<ExhibitionService>();
        private readonly SiteService _siteService = ServiceFactory.CreateService<SiteService>();
        private readonly PageService _pageService = ServiceFactory.CreateService<PageService>();
        private readonly MediaService _mediaService = ServiceFactory.CreateService<MediaService>();

        #endregion

        #region Private constants

        /// <summary>
        /// View-state key that holds the category id once OnSave has assigned it, so later
        /// postbacks take it ahead of the query string.
        /// </summary>
        private const string ExhibitionCategoryKey = "ExhibitionCategoryId";

        #endregion

        #region Instance variable

        /// <summary>
        /// Owning exhibition id, parsed from the "exid" query string on every request because it is
        /// not kept in view state. It stays 0 when the parameter is absent, and OnSave writes it
        /// onto the entity.
        /// </summary>
        private int _exhibitionId;
        /// <summary>
        /// Dialog caption chosen in OnInit from the current id and returned by Title.
        /// </summary>
        private string _title;

        #endregion

        #region Properties

        #region ExhibitionCategoryId

        /// <summary>
        /// Id lookup order: view state first, then the "excatid" query string, else 0. Every caller
        /// reads 0 as add mode. A non-numeric "excatid" makes int.Parse throw.
        /// </summary>
        private int ExhibitionCategoryId
        {
            get
            {
                var exhibitionCategoryId = 0;
                if (ViewState[ExhibitionCategoryKey] != null)
                {
                    exhibitionCategoryId = Convert.ToInt32(ViewState[ExhibitionCategoryKey], CultureInfo.InvariantCulture);
                }
                else
                {
                    if (!String.IsNullOrEmpty(Request.QueryString["excatid"]))
                    {
                        // Example: "?excatid=15" yields 15 until OnSave stores an id in view
                        // state, after which the query string is ignored.
                        exhibitionCategoryId = int.Parse(Request.QueryString["excatid"], CultureInfo.InvariantCulture);
                    }
                }
                return exhibitionCategoryId;

            }
            set
            {
                // Assigned only after a successful save, from the entity's Id.
                ViewState[ExhibitionCategoryKey] = value;
            }
        }

        #endregion

        #endregion

        #region Page events

        /// <summary>
        /// OnInit.
        /// </summary>
        /// <param name="e">Event Argument.</param>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // Parsed before the display step and on postbacks too, so OnSave always has the
            // exhibition id.
            if (!String.IsNullOrEmpty(Request.QueryString["exid"]))
            {
                _exhibitionId = int.Parse(Request.QueryString["exid"], CultureInfo.InvariantCulture);
            }

            // Controls are filled only on the first request, so on postbacks view state keeps the
            // user's edits instead of reloading stored values.
            if (!IsPostBack)
            {
                DisplayExhibitionCategoryData();
            }

            // Evaluated on every request. After an add is saved, the id in view state switches the
            // caption to the edit title on the next postback.
            if (ExhibitionCategoryId > 0)
            {
                _title = "Edit exhibition category";
            }
            else
            {
                _title = "Add exhibition category";
            }
        }

        #endregion

        #region Display exhibition category

        // Display exhibition category data.
        private void DisplayExhibitionCategoryData()
        {
            // In add mode, and when the lookup returns null, the controls keep their markup
            // defaults and the logo image stays hidden or as declared.
            if (ExhibitionCategoryId > 0)
            {
                VerticalPlatform.Core.Data.Entities.ExhibitionCategory cat = _exhibitionService.GetExhibitionCategory(ExhibitionCategoryId);
                if (cat != null)
                {
                    txtName.Text = cat.Name;
                    txtDescription.Text = cat.Description;
                    chkEnabled.Checked = cat.Enabled;
                    txtSortOrder.Text = cat.SortOrder.ToString(CultureInfo.InvariantCulture);

                    if (!string.IsNullOrEmpty(cat.ImageName))
                    {
                        imgLogo.Visible = true;
                        imgLogo.ToolTip = cat.Name;
                        // The logo URL comes from the media service for the current site, the
                        // category content type and the stored image name, and is then passed
                        // through PathHelper.CacheBust.
                        imgLogo.ImageUrl = PathHelper.CacheBust(
                            _mediaService.GetContentImage(
                                AdminContext.Current.Site, ContentType.ExhibitionCategory, cat.ImageName));
                    }
                    else
                    {
                        imgLogo.Visible = false;
                    }
                }
            }
            else
            {
                imgLogo.Visible = false;
            }
            // Called in both branches so the fixed URL box and its two validators are enabled or
            // disabled to match the mode.
            DisplayExhibitionCategoryFixedUrl();
        }

        #endregion

        #region Validation

        #region validate data

        /// <summary>
        /// Validate data.
        /// </summary>
        /// <returns><see langword="true"/> if valid, <see langword="false"/> otherwise.</returns>
        private bool ValidateData()
        {
            // All failed checks append to one builder with no separator, and the messages are
            // reported together as one error.
            StringBuilder errorMessage = new StringBuilder();
            bool isValid = true;

            #region Validate exhibition category logo

            var fileName = fuLogo.FileName;
            // An empty FileName means no file was chosen. The logo is optional, so its checks are
            // skipped.
            if (fileName.Length > 0)
            {
                // A chosen but zero-byte file is rejected here. SaveExhibitionCategoryLogo
                // therefore never sees a named file with empty content after validation passes.
                if (fuLogo.FileContent.Length == 0)
                {
                    errorMessage.Append("Please enter non-empty file.");
                    isValid = false;
                }
                else
                {
                    // Path.GetExtension returns the extension with its dot, for example ".png" for
                    // "logo.png".
                    if (!_mediaService.CheckForValidImageExtension(Path.GetExtension(fileName)))
                    {
                        errorMessage.Append("Uploaded file is not a valid image format.");
                        isValid = false;
                    }
                }
            }
            #endregion

            #region Validate size of  description

            // Checks the length against the text box's own MaxLength, so the limit lives in one
            // place (the markup). The text is checked again on the server at save time.
            if (txtDescription.Text.Length > txtDescription.MaxLength)
            {
                errorMessage.Append("Description length should be less than " + txtDescription.MaxLength.ToString(CultureInfo.InvariantCulture) + " characters.");
                isValid = false;
            }

            #endregion
            // Raised once with all collected messages. OnSave then stops because false is
            // returned.
            if (!isValid)
            {
                OnDialogEvent(this, DialogEventResult.Error, errorMessage.ToString());
            }
            return isValid;
        }

        #endregion

        #endregion

        #region OnSave

        /// <summary>
        /// Uploads the chosen logo. On success the out fileName is the client file name including
        /// its extension. It is empty when no file was chosen or the upload threw one of the three
        /// caught exceptions. The method returns false only in the exception case. With no file it
        /// returns true and an empty name, so OnSave continues and keeps the current ImageName.
        /// </summary>
        private bool SaveExhibitionCategoryLogo(out string fileName)
        {
            fileName = string.Empty;
            bool isValid = true;

            #region Update exhibition category logo

            // No file chosen or empty content skips the upload entirely and leaves isValid true.
            if (fuLogo.FileName.Length > 0)
            {
                if (fuLogo.FileContent.Length > 0)
                {
                    try
                    {
                        fileName = fuLogo.FileName;
                        // The name is split for the upload call: "logo.png" gives saveAs "logo"
                        // and ext ".png".
                        var saveAs = Path.GetFileNameWithoutExtension(fileName);
                        var ext = Path.GetExtension(fileName);
                        var siteCode = AdminContext.Current.Site.Code;
                        // A new proxy is created per upload and disposed by the using block. The
                        // auth token is attached to it before the call.
                        using (var mediaService = new VpMediaService())
                        {
                            mediaService.AuthenticationValue = new Authentication { Token = Configuration.GetMediaSiteAuthToken() };
                            mediaService.UploadContentImageWithFileNameAndExtension(siteCode, (int)ContentType.ExhibitionCategory, fuLogo.FileBytes, saveAs, ext, false);
                        }
                    }
                    catch (ArgumentNullException)
                    {
                        // fileName is cleared so OnSave never records the name of a logo that
                        // failed to upload.
                        fileName = string.Empty;
                        isValid = false;
                        OnDialogEvent(this, DialogEventResult.Error, "Exhibition category '" + txtName.Text + "' logo save failed.");
                    }
                    catch (ObjectDisposedException)
                    {
                        fileName = string.Empty;
                        isValid = false;
                        OnDialogEvent(this, DialogEventResult.Error, "Exhibition category '" + txtName.Text + "' logo save failed.");
                    }
                    catch (SoapException)
                    {
                        fileName = string.Empty;
                        isValid = false;
                        OnDialogEvent(this, DialogEventResult.Error, "Exhibition category '" + txtName.Text + "' logo save failed.");
                    }
                }
            }

            #endregion
            return isValid;
        }
        #endregion

        #region Fixed URL

        /// <summary>
        /// Builds the fixed URL to save with the category. In edit mode it reuses the stored record
        /// if one exists, otherwise it creates a new one. The text box value is always written to
        /// it. It returns null after raising an error when the site has no page named
        /// "ExhibitionCategory", and OnSave treats null as a signal to abort.
        /// </summary>
        private FixedUrl GetExhibitionCategoryFixedUrl()
        {
            FixedUrl fixedUrl = null;
            if (ExhibitionCategoryId > 0)
            {
                fixedUrl = _siteService.GetFixedUrl(ContentType.ExhibitionCategory, ExhibitionCategoryId);
            }
            if (fixedUrl == null)
            {
                // No stored record, in add mode or in edit mode without a URL yet, so a new entity
                // is created from the text box value.
                fixedUrl = new FixedUrl { Url = txtFixedUrl.Text };
            }
            else
            {
                fixedUrl.Url = txtFixedUrl.Text;
            }

            fixedUrl.ContentType = ContentType.ExhibitionCategory;
            fixedUrl.SiteId = AdminContext.Current.Site.Id;
            fixedUrl.Enabled = true;
            try
            {
                // The page id ties the URL to the site's "ExhibitionCategory" page. A
                // DataException from this lookup is read as that page being missing.
                fixedUrl.PageId = _pageService.GetPageIdForSiteByName(AdminContext.Current.Site.Id, "ExhibitionCategory");
            }
            catch (DataException)
            {
                var message = @"Exhibition page is not added to the site. Please add the exhibition page to the site and continue.";
                OnDialogEvent(this, DialogEventResult.Error, message);
                return null;
            }
            return fixedUrl;
        }

        #region Display fixed URL

        /// <summary>
        /// Display fixed url.
        /// </summary>
        private void DisplayExhibitionCategoryFixedUrl()
        {
            // The fixed URL can be edited only in edit mode. In add mode the text box and both its
            // required and regular-expression validators are disabled, so a new category saves
            // without a user-entered URL check.
            if (ExhibitionCategoryId > 0)
            {
                var fixedUrl = _siteService.GetFixedUrl(ContentType.ExhibitionCategory, ExhibitionCategoryId);
                if (fixedUrl != null)
                {
                    txtFixedUrl.Text = fixedUrl.Url;
                }
                // Enabled even when no URL is stored yet, so the user can add one while editing.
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

        #endregion

        #endregion 

        #region Dialog title

        /// <summary>
        /// Dialog title.
        /// </summary>
        public override string Title
        {
            // Returns the caption OnInit chose.
            get { return _title; }
        }

        #endregion

        #region Dialog events

        #region Save

        /// <summary>
        /// Save the exhibition category.
        /// </summary>
        public override void OnSave()
        {
            // Nothing is saved unless validation passes and the logo upload, when there is one,
            // succeeds.
            if (ValidateData())
            {
                string fileName;

                if (SaveExhibitionCategoryLogo(out fileName))
                {
                    #region Get Exhibition category

                    VerticalPlatform.Core.Data.Entities.ExhibitionCategory exhibitionCategory = null;
                    if (ExhibitionCategoryId > 0)
                    {
                        exhibitionCategory = _exhibitionService.GetExhibitionCategory(ExhibitionCategoryId);
                    }
                    else
                    {
                        exhibitionCategory = new VerticalPlatform.Core.Data.Entities.ExhibitionCategory();
                    }

                    #endregion

                    // The exhibition id from the query string is written on every save, including
                    // edits.
                    exhibitionCategory.ExhibitionId = _exhibitionId;
                    exhibitionCategory.Name = txtName.Text;
                    exhibitionCategory.Description = txtDescription.Text;
                    exhibitionCategory.Enabled = chkEnabled.Checked;

                    // A blank or whitespace-only sort order leaves the entity's current value.
                    // Non-integer text makes int.Parse throw.
                    if (!string.IsNullOrEmpty(txtSortOrder.Text.Trim()))
                    {
                        exhibitionCategory.SortOrder = int.Parse(txtSortOrder.Text.Trim(), CultureInfo.InvariantCulture);
                    }

                    // ImageName is replaced only when a new logo was uploaded, so an edit without
                    // a file keeps the existing logo.
                    if (!string.IsNullOrEmpty(fileName))
                    {
                        exhibitionCategory.ImageName = fileName;
                    }
                    try
                    {
                        // The fixed URL is built before the save, so a missing
                        // "ExhibitionCategory" page aborts without writing the category.
                        var fixedUrl = GetExhibitionCategoryFixedUrl();
                        if (fixedUrl == null)
                        {
                            return;
                        }

                        // The category and its fixed URL are handed to the service in a single
                        // call.
                        _exhibitionService.SaveExhibitionCategoryInformation(exhibitionCategory, fixedUrl);

                        // Copies the saved entity's Id into view state, so a further save from the
                        // same dialog loads and updates this record instead of creating another.
                        ExhibitionCategoryId = exhibitionCategory.Id;

                        OnDialogEvent(this, DialogEventResult.Ok, "Exhibition category '" + exhibitionCategory.Name + "' saved.", true);
                    }
                    catch (DataException)
                    {
                        OnDialogEvent(this, DialogEventResult.Error, "Saving exhibition category " + exhibitionCategory.Name + " failed.");
                    }
                }
            }
        }

        #endregion

        #endregion
    }
}
