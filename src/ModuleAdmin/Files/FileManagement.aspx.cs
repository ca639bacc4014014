/*
 * Admin page that lists the current site's files in a grid and points each edit link, plus the add
 * link, at the AddFile popup with an "fid" query value. Row links are set during row binding with
 * the row's file id, and the add link uses 0. The grid is reloaded from FileService on every
 * request.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;

namespace EvlaRix.ModuleAdmin.Files
{
    public partial class FileManagement : PageBase
    {
        #region properties

        #region Subsystem

        /// <summary>
        /// Reports this page to PageBase as belonging to the Files admin subsystem.
        /// </summary>
        protected override AdminSubsystem Subsystem
        {
            get { return AdminSubsystem.Files; }
        }
        #endregion

        #region Operation

        /// <summary>
        /// Declares the page as a view operation.
        /// </summary>
        protected override AdminOperation Operation
        {
            get { return AdminOperation.View; }
        }

        #endregion
        #endregion

        private FileService _fileService = ServiceFactory.CreateService<FileService>();

        #region Events

        #region Page_Load event
        /// <summary>
        /// Page load event.
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event arguments</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // The add link always carries fid=0, which the popup reads as add mode. It is set
                // only on the first request.
                SetFileAddPopupUrl(lnkAddFile, 0);
            }
            // Rebound on postbacks as well, so the grid shows the list as it stands after any
            // save.
            LoadFiles();
        }
        #endregion

        #endregion

        #region Instance methods

        #region Get collections

        #region LoadFiles

        /// <summary>
        /// Data Grid view.
        /// </summary>
        private void LoadFiles()
        {
            var fileCollection = _fileService.GetFilesBySiteId(AdminContext.Current.Site.Id);
            gvFile.DataSource = fileCollection;
            gvFile.DataBind();
        }
        #endregion

        #region SetFileAddPopupUrl

        /// <summary>
        /// Set file add popup url
        /// </summary>
        /// <param name="lnkFile">File hyperlink</param>
        /// <param name="fileId">File id</param>
        private void SetFileAddPopupUrl(HyperLink lnkFile, int fileId)
        {
            // Example: fileId 7 gives the query pair fid=7 passed to the popup URL builder.
            var queryString = new Dictionary<String, String>();
            queryString.Add("fid", fileId.ToString(CultureInfo.InvariantCulture));
            lnkFile.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AddFile, queryString);
        }

        #endregion

        #region gvFile_RowDataBound
        /// <summary>
        /// File grid RowDataBound
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">event arguments</param>
        protected void gvFile_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Only data rows carry a File in DataItem. Header, footer and other row types are
            // skipped.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                var file = (File)e.Row.DataItem;
                var lnkFile = (HyperLink)e.Row.FindControl("lnkEdit");
                // The edit link is looked up by its template id "lnkEdit" and left alone if the
                // row has no such control.
                if (lnkFile != null)
                {
                    SetFileAddPopupUrl(lnkFile, file.Id);
                }
            }
        }
        #endregion

        #endregion
        #endregion

    }
}
