/*
 * Add-or-edit dialog for a file record with name, MIME type and enabled flag, keyed by the "fid"
 * query string. On the first request OnLoad resets the controls and sets the add title, then loads
 * the stored file over them when fid is positive. OnSave builds a fresh File entity from the
 * trimmed inputs with Id set to FileId (0 when adding) and passes it to FileService.SaveFile,
 * reporting the outcome through OnDialogEvent.
 */
using System;
using System.Globalization;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using EvlaRix.VpMediaServiceReference;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using Authentication = EvlaRix.VpMediaServiceReference.Authentication;

namespace EvlaRix.ModuleAdmin.Files
{
    public partial class FileControl : DialogBase
    {
        #region Instance variables

        /// <summary>
        /// Dialog caption, set by ResetControls on the first request and replaced with the edit
        /// title whenever fid is positive.
        /// </summary>
        private string _title;

        private FileService _fileService = ServiceFactory.CreateService<FileService>();

        #endregion

        #region Properties

        /// <summary>
        /// Read from the query string on every access, with nothing cached. A missing or empty
        /// "fid" gives 0, and a non-numeric value makes Convert.ToInt32 throw.
        /// </summary>
        private int FileId
        {
            get
            {
                if (!string.IsNullOrEmpty(Request.QueryString["fid"]))
                {
                    return Convert.ToInt32(Request.QueryString["fid"], CultureInfo.InvariantCulture);
                }
                return 0;
            }
        }

        #endregion

        #region Page events

        /// <summary>
        /// OnLoad.
        /// </summary>
        /// <param name="e">Event Argument.</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!IsPostBack)
            {
                // Resetting first gives add mode blank fields with Enabled checked. Edit mode then
                // overwrites them with the stored values.
                ResetControls();
                if (!string.IsNullOrEmpty(Request.QueryString["fid"]))
                {
                    if (FileId > 0)
                    {
                        SetFileValues();
                    }
                }
            }

            // Runs on postbacks too, where ResetControls does not, so the edit caption is set on
            // every request with a positive fid.
            if (!string.IsNullOrEmpty(Request.QueryString["fid"]))
            {
                if (FileId > 0)
                {
                    _title = "Edit File";
                }
            }
        }

        #endregion

        #region Page Instance methods

        #region Reset controls

        /// <summary>
        /// Reset controls.
        /// </summary>
        private void ResetControls()
        {
            txtFileName.Text = String.Empty;
            txtMimeType.Text = String.Empty;
            chkEnabled.Checked = true;
            _title = "Add File";
        }

        /// <summary>
        /// Set file values.
        /// </summary>
        private void SetFileValues()
        {
            var file = _fileService.GetFile(FileId);
            // An id with no stored file leaves the reset values in place.
            if (file != null)
            {
                txtFileName.Text = file.FileName;
                txtMimeType.Text = file.MimeType;
                chkEnabled.Checked = file.Enabled;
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
            get { return _title; }
        }

        #endregion

        #region Control events

        #region Save

        /// <summary>
        /// Save the file.
        /// </summary>
        public override void OnSave()
        {
            try
            {
                // A new entity is built rather than loading the stored one, so only these fields
                // come from the form. Id carries the query-string id, which is 0 in add mode.
                File file = new File();
                file.Id = FileId;
                file.SiteId = AdminContext.Current.Site.Id;
                // Name and MIME type are trimmed before saving and before appearing in the success
                // message.
                file.FileName = txtFileName.Text.Trim();
                file.MimeType = txtMimeType.Text.Trim();
                file.Enabled = chkEnabled.Checked;
                _fileService.SaveFile(file);
                OnDialogEvent(this, DialogEventResult.Ok, "File '" + file.FileName + "' saved.", true);
            }
            catch (DataException)
            {
                // Only DataException is caught here. Other exceptions from SaveFile propagate.
                OnDialogEvent(this, DialogEventResult.Error, "File save failed.");
            }
        }

        #endregion

        #endregion
    }
}
