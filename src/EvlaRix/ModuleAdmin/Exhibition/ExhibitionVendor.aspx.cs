/*
 * Backs an admin dialog that adds or edits one vendor's entry in an exhibition: booth,
 * description, article, enabled flag, logo, category links and a fixed URL. On the first request
 * it builds the category checklist for the exhibition named in the query string and, for an
 * existing entry, fills the form from the stored record. On save, OnSave first uploads any new
 * logo to the media web service. It then builds the entity, its checked category links and a fixed
 * URL record, and hands them to the exhibition service in one call. The entry id is put in
 * ViewState after a save, so later postbacks edit that record.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;
using EvlaRix.VpMediaServiceReference;
using Path = System.IO.Path;

namespace EvlaRix.ModuleAdmin.Exhibition
{
    public partial class ExhibitionVendor : DialogBase
    {
        /// <summary>
        /// Services are created per page instance. _mediaService here only resolves logo URLs and
        /// checks extensions; uploads go through the VpMediaService web client in
        /// SaveExhibitionVendorLogo.
        /// </summary>
        private readonly ExhibitionService _exhibitionService = ServiceFactory.CreateService<ExhibitionService>();
        private readonly SiteService _siteService = ServiceFactory.CreateService<SiteService>();
        private readonly PageService _pageService = ServiceFactory.CreateService<PageService>();
        private readonly MediaService _mediaService = ServiceFactory.CreateService<MediaService>();
        /// <summary>
        /// ViewState key under which the entry id is kept after a save.
        /// </summary>
        private const string ExhibitionVendorKey = "ExhibitionVendorKey";

        #region Properties

        /// <summary>
        /// Id of the exhibition vendor entry being edited. The ViewState value wins over the exvid
        /// query value, and 0 means a new entry. A non-numeric exvid makes Int32.Parse throw.
        /// </summary>
        private int ExhibitionVendorId
        {
            get
            {
                var exhibitionVendorId = 0;
                if (ViewState[ExhibitionVendorKey] != null)
                {
                    exhibitionVendorId = Convert.ToInt32(ViewState[ExhibitionVendorKey], CultureInfo.InvariantCulture);
                }
                else
                {
                    if (!string.IsNullOrEmpty(Request.QueryString["exvid"]))
                    {
                        exhibitionVendorId = Int32.Parse(Request.QueryString["exvid"],
                                                           CultureInfo.InvariantCulture);
                    }
                }
                return exhibitionVendorId;
            }
            set
            {
                ViewState[ExhibitionVendorKey] = value;
            }
        }

        /// <summary>
        /// Exhibition the entry belongs to, read from exid on every access and never stored. It is
        /// 0 when absent, and a non-numeric value throws.
        /// </summary>
        private int ExhibitionId
        {
            get
            {
                var exhibitionID = Request.QueryString["exid"];

                if (!string.IsNullOrEmpty(exhibitionID))
                {
                    return Int32.Parse(exhibitionID,
                                       CultureInfo.InvariantCulture);
                }
                
                return 0;
            }
        }

        #endregion Properties

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Controls are filled only on the first request. On postbacks the checklist items,
            // their checked state and the other fields come back from ViewState and the posted
            // form, so reloading here would add the categories a second time and overwrite posted
            // values.
            if (!IsPostBack)
            {
                LoadExhibitionCategories();
                LoadExhibitionVendor();
            }

            // _title is a plain field, not kept in ViewState, so it is set again on every request.
            _title = ExhibitionVendorId > 0 ? "Edit exhibition vendor" : "Add exhibition vendor";
        }

        /// <summary>
        /// Adds one checkbox per category of the exhibition, valued with the category id as an
        /// invariant string so GetExhibitionCategories can parse it back. If the exhibition is not
        /// found (for example exid is missing, so the id is 0), the list stays empty, which
        /// Validate accepts as having no categories to choose.
        /// </summary>
        private void LoadExhibitionCategories()
        {
            VerticalPlatform.Core.Data.Entities.Exhibition exhibition = _exhibitionService.GetExhibition(ExhibitionId);

            if (exhibition != null)
            {
                ExhibitionCategoryCollection exhibitionCategories = _exhibitionService.GetExhibitionCategoriesByExhibitionId(ExhibitionId);
                ExhibitionCategoryToExhibitionVendorCollection exhibitionCategoryToExhibitionVendors = null;
                // Only an existing entry has category links to pre-check; a new one leaves every
                // box unchecked.
                if (ExhibitionVendorId > 0)
                {
                    exhibitionCategoryToExhibitionVendors = _exhibitionService.GetExhibitionCategoryToExhibitionVendorCollectionByVendorIdList(ExhibitionVendorId);
                }

                foreach (var exhibitionCategory in exhibitionCategories)
                {
                    var listItem = new ListItem(
                        exhibitionCategory.Name,
                        exhibitionCategory.Id.ToString(
                                                      CultureInfo.
                                                          InvariantCulture));

                    if ( exhibitionCategoryToExhibitionVendors != null  )
                    {
                        // Checks the box when any link row of this entry points at the category;
                        // with links to categories 3 and 5, only those two boxes start checked.
                        if ( exhibitionCategoryToExhibitionVendors.Where(EC => EC.ExhibitionCategoryId == exhibitionCategory.Id).Count() > 0 )
                        {
                            listItem.Selected = true;
                        }
                    }

                    chklCategories.Items.Add(listItem);
                }

            }
        }

        /// <summary>
        /// Fills the form from the stored entry, if one exists, then sets up the fixed URL box.
        /// OnSave also calls it after a save so the form shows the saved entry, including a newly
        /// uploaded logo.
        /// </summary>
        private void LoadExhibitionVendor()
        {
            VerticalPlatform.Core.Data.Entities.ExhibitionVendor exhibitionVendor = null;

            if (ExhibitionVendorId > 0)
            {
                exhibitionVendor = _exhibitionService.GetExhibitionVendorById(ExhibitionVendorId);
            }

            if (exhibitionVendor != null)
            {
                clVendors.SelectedContentId = exhibitionVendor.VendorId;
                txtBoothNumber.Text = exhibitionVendor.Booth;
                clArticle.SelectedContentId = exhibitionVendor.ArticleId;
                txtDescription.Text = exhibitionVendor.Description;
                chkEnabled.Checked = exhibitionVendor.Enabled;
                // The logo image is shown only when a logo name is stored; its URL comes from the
                // media service for vendor content and is passed through PathHelper.CacheBust.
                if (!string.IsNullOrEmpty(exhibitionVendor.LogoName))
                {
                    imgLogo.Visible = true;
                    imgLogo.ImageUrl = PathHelper.CacheBust(_mediaService.GetContentImage(AdminContext.Current.Site,ContentType.Vendor,
                                                                   exhibitionVendor.LogoName));
                }
                else
                {
                    imgLogo.Visible = false;
                }
            }
            else
            {
                imgLogo.Visible = false;
            }

            DisplayExhibitionVendorFixedUrl();
        }

        /// <summary>
        /// Saves the entry together with its checked category links and its fixed URL through a
        /// single exhibition service call.
        /// </summary>
        public override void OnSave()
        {
            string logoFile;
            // The upload comes first because its file name is written into the entity. If it
            // fails, a failure event has already been raised and nothing else is saved.
            if (SaveExhibitionVendorLogo(out logoFile))
            {
                var exhibitionVendorInformation = new ExhibitionVendorInformation();
                var exhibitionVendor = new VerticalPlatform.Core.Data.Entities.ExhibitionVendor();

                // An edit loads the stored entity so fields not set below keep their stored
                // values; a new entry starts from a blank entity and gets Id 0 from
                // ExhibitionVendorId.
                if (ExhibitionVendorId > 0)
                {
                    exhibitionVendor = _exhibitionService.GetExhibitionVendorById(ExhibitionVendorId);
                }

                exhibitionVendor.ArticleId = clArticle.SelectedContentId;
                exhibitionVendor.Booth = txtBoothNumber.Text;
                exhibitionVendor.Description = txtDescription.Text;
                exhibitionVendor.Enabled = chkEnabled.Checked;
                exhibitionVendor.VendorId = clVendors.SelectedContentId;
                exhibitionVendor.Id = ExhibitionVendorId;
                exhibitionVendor.ExhibitionId = ExhibitionId;
                // LogoName is replaced only when a file was uploaded, so editing without choosing
                // a file keeps the current logo.
                if (!string.IsNullOrEmpty(logoFile)) exhibitionVendor.LogoName = logoFile;
                exhibitionVendorInformation.ExhibitionVendor = exhibitionVendor;
                // The links carry the current ExhibitionVendorId, which is 0 for a new entry.
                exhibitionVendorInformation.ExhibitionCategoryToExhibitionVendors.AddRange(GetExhibitionCategories());
                exhibitionVendorInformation.ExhibitionId = ExhibitionId;
                

                try
                {
                    // A null fixed URL means the ExhibitionVendor page lookup failed and its
                    // failure event was already raised, so the save is skipped.
                    var fixedUrl = GetExhibitionVendorFixedUrl();
                    if (fixedUrl == null)
                    {
                        return;
                    }
                    _exhibitionService.SaveExhibitionVendorInformation(exhibitionVendorInformation, fixedUrl);
                    // Stored in ViewState, so later postbacks use the entity's Id instead of the
                    // exvid query value. If it is positive, LoadExhibitionVendor below treats the
                    // entry as existing and enables the fixed URL box.
                    ExhibitionVendorId = exhibitionVendor.Id;
                    LoadExhibitionVendor();
                    OnDialogEvent(this, DialogEventResult.Continue, "Exhibition vendor '" + clVendors.SelectedContentValue +
                                                                      "' saved.", true);
                }
                catch (DataException)
                {
                    // Only DataException becomes a failure event here; other exceptions propagate.
                    OnDialogEvent(this, DialogEventResult.Failed, "Exhibition vendor '" + clVendors.SelectedContentValue +
                                                                    "' save failed.");
                }
            }
        }

        /// <summary>
        /// Uploads the chosen logo to the media web service under the site code and vendor content
        /// type, with base name and extension passed separately. It returns true with an empty name
        /// when no file was chosen, and true with the file name on success. It returns false with
        /// an empty name when one of the three caught exceptions occurs; other exception types
        /// propagate.
        /// </summary>
        private bool SaveExhibitionVendorLogo(out string fileName)
        {
            var success = true;
            fileName = string.Empty;

            if (fuLogo.HasFile)
            {
                if (fuLogo.FileName.Length > 0 && fuLogo.FileContent.Length > 0)
                {
                    try
                    {
                        // The name is set before the upload so a successful upload returns it;
                        // each catch below clears it again.
                        fileName = fuLogo.FileName;
                        var fileNameWithoutExtension = Path.GetFileNameWithoutExtension(fileName);
                        var fileExtension = Path.GetExtension(fileName);
                        var siteCode = AdminContext.Current.Site.Code;

                        using (var mediaService = new VpMediaService())
                        {
                            // The web service call is authenticated with the configured media site
                            // token.
                            mediaService.AuthenticationValue = new Authentication {Token = Configuration.GetMediaSiteAuthToken()};
                            mediaService.UploadContentImageWithFileNameAndExtension(siteCode, (int)ContentType.Vendor, fuLogo.FileBytes, fileNameWithoutExtension, fileExtension,false);
                        }
                    }
                    catch (ArgumentNullException)
                    {
                        fileName = string.Empty;
                        success = false;
                        OnDialogEvent(this, DialogEventResult.Failed, "Exhibition vendor '" +
                            clArticle.SelectedContentValue + "' logo save failed.");
                    }
                    catch (ObjectDisposedException)
                    {
                        fileName = string.Empty;
                        success = false;
                        OnDialogEvent(this, DialogEventResult.Failed, "Exhibition vendor '" +
                           clArticle.SelectedContentValue + "' logo save failed.");
                    }
                    catch (SoapException)
                    {
                        fileName = string.Empty;
                        success = false;
                        OnDialogEvent(this, DialogEventResult.Failed, "Exhibition vendor '" +
                           clArticle.SelectedContentValue + "' logo save failed.");
                    }
                }
            }

            return success;
        }

        /// <summary>
        /// Builds the fixed URL record to save with the entry. For an existing entry, the stored
        /// record looked up by vendor content type and entry id is reused with only its Url
        /// replaced; otherwise a new record is made. Returns null after raising a failure event
        /// when the page lookup fails.
        /// </summary>
        private FixedUrl GetExhibitionVendorFixedUrl()
        {
            FixedUrl fixedUrl = null;
            if (ExhibitionVendorId > 0)
            {
                fixedUrl = _siteService.GetFixedUrl(ContentType.Vendor, ExhibitionVendorId);
            }

            if (fixedUrl == null)
            {
                // Browsers do not post disabled inputs, so for a new entry, whose box is disabled,
                // the Url is the text the box was rendered with.
                fixedUrl = new FixedUrl { Url = txtFixedUrl.Text };
            }
            else
            {
                fixedUrl.Url = txtFixedUrl.Text;
            }

            fixedUrl.ContentType = ContentType.Vendor;
            fixedUrl.SiteId = AdminContext.Current.Site.Id;
            // The record is always saved enabled and tied to the current admin site, whatever its
            // stored state.
            fixedUrl.Enabled = true;

            try
            {
                // The URL is bound to the site's page named ExhibitionVendor; a DataException from
                // this lookup is treated as that page not being on the site.
                fixedUrl.PageId = _pageService.GetPageIdForSiteByName(AdminContext.Current.Site.Id, "ExhibitionVendor");
            }
            catch (DataException)
            {
                OnDialogEvent(this, DialogEventResult.Failed, "Exhibition page is not added to the site. Please add the exhibition page to the site and continue.");
                return null;
            }

            return fixedUrl;
        }

        /// <summary>
        /// Shows the stored fixed URL, and turns the box and its required and pattern validators on
        /// only for an existing entry. For a new entry all three are disabled so the box cannot
        /// block the first save.
        /// </summary>
        private void DisplayExhibitionVendorFixedUrl()
        {
            if (ExhibitionVendorId > 0)
            {
                var fixedUrl = _siteService.GetFixedUrl(ContentType.Vendor, ExhibitionVendorId);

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

        private string _title;
        public override string Title
        {
            get { return _title; }
        }

        /// <summary>
        /// Turns each checked checkbox into a link row for the current entry, parsing the category
        /// id from the item value written by LoadExhibitionCategories. With no boxes checked, the
        /// collection is empty.
        /// </summary>
        private ExhibitionCategoryToExhibitionVendorCollection GetExhibitionCategories()
        {
            var exhibitionCategoryToExhibitionVendors = new ExhibitionCategoryToExhibitionVendorCollection();

            foreach (ListItem item in chklCategories.Items)
            {
                if (item.Selected)
                {
                    var exhibitionCategoryToExhibitionVendor = new ExhibitionCategoryToExhibitionVendor();
                    exhibitionCategoryToExhibitionVendor.ExhibitionVendorId =
                        ExhibitionVendorId;
                    exhibitionCategoryToExhibitionVendor.ExhibitionCategoryId =
                        Int32.Parse(item.Value, CultureInfo.InvariantCulture);
                    exhibitionCategoryToExhibitionVendors.Add(exhibitionCategoryToExhibitionVendor);
                }
            }


            return exhibitionCategoryToExhibitionVendors;
        }

        /// <summary>
        /// Runs every check instead of stopping at the first failure and appends each message
        /// without a separator. It raises a single failure event with the combined text and returns
        /// false if any check failed.
        /// </summary>
        public override bool Validate()
        {
            var valid = true;
            
            var stbErrorMsg = new StringBuilder();

            // Ids of 0 or below count as nothing chosen in the article and vendor pickers.
            if (clArticle.SelectedContentId <= 0)
            {
                stbErrorMsg.Append("Please select a article.");
                valid = false;
            }
            
            if (clVendors.SelectedContentId <= 0)
            {
                stbErrorMsg.Append("Please select a vendor.");
                valid = false;
            }

            // Booth and description must contain non-space text; whitespace-only input fails.
            if (string.IsNullOrEmpty(txtBoothNumber.Text.Trim()))
            {
              
                stbErrorMsg.Append("Please enter a booth.");
                valid = false;
            }

            if (string.IsNullOrEmpty(txtDescription.Text.Trim()))
            {
                stbErrorMsg.Append("Please enter a description.");
                valid = false;
            }

            // The limit uses the untrimmed text and the MaxLength set on the box; with MaxLength
            // 500, a 501-character description fails.
            if (txtDescription.Text.Length > txtDescription.MaxLength)
            {

                stbErrorMsg.Append("Provided description should be less than " +
                                   txtDescription.MaxLength.ToString(CultureInfo.InvariantCulture) +
                                   " characters.");
                valid = false;
            }

            // An empty checklist passes, since there is nothing to choose. Otherwise at least one
            // box must be checked: with three boxes and none checked, the check fails.
            var validListItems = false;
            if(chklCategories.Items.Count == 0)
            {
                validListItems = true;
            }
            foreach (ListItem item in chklCategories.Items)
            {
                if (item.Selected)
                {
                    validListItems = true;
                }
            }

            if (!validListItems)
            {
                valid = false;
                stbErrorMsg.Append("Please select atleast one category.");
            }

            // A chosen file must have content and an extension the media service accepts;
            // Path.GetExtension keeps the dot, so logo.png is checked as .png.
            var fileName = fuLogo.FileName;
            if (fileName.Length > 0)
            {
                if (fuLogo.FileContent.Length == 0)
                {
                    stbErrorMsg.Append("Uploaded file is empty.");
                    valid = false;
                }
                else
                {
                    var fileExtension = Path.GetExtension(fileName);

                    if (!_mediaService.CheckForValidImageExtension(fileExtension))
                    {
                        stbErrorMsg.Append("Provided file's file type is not a valid image type.");
                        valid = false;
                    }
                }
            }
            else
            {
                // Without a file, only a new entry fails. An edit keeps its stored logo, because
                // OnSave leaves LogoName unchanged.
                if ( ExhibitionVendorId <= 0 )
                {
                    stbErrorMsg.Append("Please select a vendor logo image.");
                    valid = false;
                }
            }

            if (stbErrorMsg.Length > 0)
            {
                OnDialogEvent(this, DialogEventResult.Failed, stbErrorMsg.ToString());
            }

            return valid;
        }
    }
}
