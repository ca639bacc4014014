/*
 * Adds or edits one exhibition vendor special: title, description, enabled flag and an optional
 * logo image. On first load the form is filled from the stored record, or given add-mode defaults
 * when no record id is known. Validate checks the inputs and raises one failure event listing
 * every problem found. OnSave uploads any chosen logo through the media web service and saves the
 * entity only if that upload step succeeded. It then keeps the saved id in view state and reloads
 * the form, so later postbacks on the same dialog edit that record.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Web.UI;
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

namespace EvlaRix.ModuleAdmin.Exhibition
{
    public partial class ExhibitionVendorSpecial : DialogBase
    {
        /// <summary>
        /// _mediaService builds logo preview URLs and checks image extensions, while the upload
        /// itself goes through a separately created VpMediaService client.
        /// </summary>
        private readonly ExhibitionService _exhibitionService = ServiceFactory.CreateService<ExhibitionService>();
        private readonly MediaService _mediaService = ServiceFactory.CreateService<MediaService>();
        private const string ExhibitionVendorSpecialKey = "ExhibitionVendorSpecialKey";

        #region Properties

        /// <summary>
        /// Zero means add mode. View state is checked before the exvsid query value, so the id
        /// stored after a new record's first save outlives the postback even though the query
        /// string has none. A non-numeric exvsid makes Int32.Parse throw.
        /// </summary>
        private int ExhibitionVendorSpecialId
        {
            get
            {
                var exhibitionVendorSpecialId = 0;
                if (ViewState[ExhibitionVendorSpecialKey] != null)
                {
                    exhibitionVendorSpecialId = Convert.ToInt32(ViewState[ExhibitionVendorSpecialKey], CultureInfo.InvariantCulture);
                }
                else
                {
                    if (!string.IsNullOrEmpty(Request.QueryString["exvsid"]))
                    {
                        exhibitionVendorSpecialId = Int32.Parse(Request.QueryString["exvsid"],
                                                           CultureInfo.InvariantCulture);
                    }
                }
                return exhibitionVendorSpecialId;
            }
            set
            {
                ViewState[ExhibitionVendorSpecialKey] = value;
            }
        }

        /// <summary>
        /// Re-read from the exvid query string on every access and never kept in view state;
        /// returns 0 when the parameter is absent or empty.
        /// </summary>
        private int ExhibitionVendorId
        {
            get
            {
                var exhibitionVendorID = Request.QueryString["exvid"];

                if (!string.IsNullOrEmpty(exhibitionVendorID))
                {
                    return Int32.Parse(exhibitionVendorID,
                                       CultureInfo.InvariantCulture);
                }

                return 0;
            }
        }

        #endregion Properties

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Loading only on the first request keeps postbacks from overwriting what the user
            // typed.
            if (!IsPostBack)
            {
                LoadExhibitionVendorSpecial();
            }
        }

        private void LoadExhibitionVendorSpecial()
        {
            // For example, exvsid=7 loads record 7 in edit mode, while a missing or empty exvsid
            // leaves the id at 0 and shows the add form.
            if (ExhibitionVendorSpecialId > 0)
            {
                _title = "Edit exhibition vendor specials";
                var exhibitionVendorSpecial = _exhibitionService.GetExhibitionVendorSpecialById(ExhibitionVendorSpecialId);
                txtDescription.Text = exhibitionVendorSpecial.Description;
                txtTitle.Text = exhibitionVendorSpecial.Title;
                chkEnabled.Checked = exhibitionVendorSpecial.Enabled;
                // The preview is shown only when the record has a stored image name; its URL is
                // built from the current site, the content type and that name.
                if (!string.IsNullOrEmpty(exhibitionVendorSpecial.ImageName))
                {
                    imgLogo.Visible = true;
                    imgLogo.ImageUrl = PathHelper.CacheBust(_mediaService.GetContentImage(AdminContext.Current.Site,ContentType.ExhibitionVendorSpecial,
                                                                 exhibitionVendorSpecial.ImageName));
                }
                else
                {
                    imgLogo.Visible = false;
                }
            }
            else
            {
                _title = "Add exhibition vendor special";
                chkEnabled.Checked = true;
                imgLogo.Visible = false;
                
            }
        }


        /// <summary>
        /// Returns true with an empty fileName when no file was posted, which OnSave reads as
        /// keeping the existing image. It returns false only when an upload was tried and threw one
        /// of the three caught exception types. Any other exception is not caught here.
        /// </summary>
        private bool SaveExhibitionVendorSpecialLogo(out string fileName)
        {
            var success = true;
            fileName = string.Empty;

            if (fuLogo.HasFile)
            {
                if (fuLogo.FileName.Length > 0 && fuLogo.FileContent.Length > 0)
                {
                    try
                    {
                        // The client's file name is kept unchanged: it is split into base name and
                        // extension for the upload, and the whole name becomes the stored
                        // ImageName.
                        fileName = fuLogo.FileName;
                        var fileNameWithoutExtension = Path.GetFileNameWithoutExtension(fileName);
                        var fileExtension = Path.GetExtension(fileName);
                        var siteCode = AdminContext.Current.Site.Code;

                        using (var mediaService = new VpMediaService())
                        {
                            // The auth token is set on each new client before the upload call.
                            mediaService.AuthenticationValue = new Authentication {Token = Configuration.GetMediaSiteAuthToken()};
                            mediaService.UploadContentImageWithFileNameAndExtension(siteCode, (int)ContentType.ExhibitionVendorSpecial, fuLogo.FileBytes, fileNameWithoutExtension, fileExtension,false);
                        }
                    }
                    catch (ArgumentNullException)
                    {
                        fileName = string.Empty;
                        success = false;
                        OnDialogEvent(this, DialogEventResult.Failed, "Exhibition vendor special '" + txtTitle.Text +
                            "' logo save failed.");
                    }
                    catch (ObjectDisposedException)
                    {
                        fileName = string.Empty;
                        success = false;
                        OnDialogEvent(this, DialogEventResult.Failed, "Exhibition vendor special '" + txtTitle.Text +
                           "' logo save failed.");
                    }
                    catch (SoapException)
                    {
                        fileName = string.Empty;
                        success = false;
                        OnDialogEvent(this, DialogEventResult.Failed, "Exhibition '" + txtTitle.Text +
                           "' logo save failed.");
                    }
                }
            }

            return success;
        }


        private string _title;
        public override string Title
        {
            get { return _title; }
        }

        /// <summary>
        /// When the logo step fails, nothing is saved; SaveExhibitionVendorSpecialLogo has already
        /// raised the failure event.
        /// </summary>
        public override void OnSave()
        {

            var fileName = string.Empty;
            if (SaveExhibitionVendorSpecialLogo(out fileName))
            {
                // Add mode starts from a new entity. Edit mode reloads the stored record, so
                // fields not set below keep their stored values, such as ImageName when no new
                // file was uploaded.
                var exhibitionVendorSpecial = new VerticalPlatform.Core.Data.Entities.ExhibitionVendorSpecial();

                if (ExhibitionVendorSpecialId > 0)
                {
                    exhibitionVendorSpecial = _exhibitionService.GetExhibitionVendorSpecialById(ExhibitionVendorSpecialId);

                }
                exhibitionVendorSpecial.Id = ExhibitionVendorSpecialId;
                exhibitionVendorSpecial.Title = txtTitle.Text;
                exhibitionVendorSpecial.Description = txtDescription.Text;
                exhibitionVendorSpecial.ExhibitionVendorId = ExhibitionVendorId;
                exhibitionVendorSpecial.Enabled = chkEnabled.Checked;
                // An empty fileName means no new upload, so the current image is left as it is.
                if (!string.IsNullOrEmpty(fileName)) exhibitionVendorSpecial.ImageName = fileName;

                try
                {
                    _exhibitionService.SaveExhibitionVendorSpecial(exhibitionVendorSpecial);
                    // The Id is read back from the entity after the save and kept in view state,
                    // so a later OnSave on this dialog targets the same record.
                    ExhibitionVendorSpecialId = exhibitionVendorSpecial.Id;
                    // Reloading switches the title to edit mode and shows the newly saved logo.
                    LoadExhibitionVendorSpecial();
                    OnDialogEvent(this, DialogEventResult.Continue, "Exhibition vendor special '" + txtTitle.Text +
                                                                      "' saved.", true);
                }
                catch (DataException)
                {
                    OnDialogEvent(this, DialogEventResult.Failed, "Exhibition vendor special '" + txtTitle.Text +
                                                                    "' save failed.");
                }
            }
        }

        /// <summary>
        /// Every check runs even after one fails, so the user sees all problems at once. Messages
        /// are appended with no separator between them.
        /// </summary>
        public override bool Validate()
        {
            var valid = true;
            var stbErrorMsg = new StringBuilder();
            if (string.IsNullOrEmpty(txtTitle.Text.Trim()))
            {
                stbErrorMsg.Append("Please enter a title.");
                valid = false;
            }

           if (string.IsNullOrEmpty(txtDescription.Text.Trim()))
            {
                stbErrorMsg.Append("Please enter a description.");
                valid = false;
            }

            // The length check uses the untrimmed text, so surrounding spaces count toward
            // MaxLength.
            if (txtDescription.Text.Length > txtDescription.MaxLength)
            {

                stbErrorMsg.Append("Provided description should be less than " +
                                   txtDescription.MaxLength.ToString(CultureInfo.InvariantCulture) + " characters.");
                valid = false;
            }

            var fileName = fuLogo.FileName;
            // File checks run only when a file name was posted. A zero-byte file is rejected
            // before its extension is passed to the media service's check.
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
            
            // All collected messages go out in a single Failed event.
            if (stbErrorMsg.Length > 0)
            {
                OnDialogEvent(this, DialogEventResult.Failed, stbErrorMsg.ToString());
            }

            return valid;
        }
    }
}
