/*
 * Shows, in a dialog, the public users subscribed to one bulk email type named by the bemtid query
 * value, paged through the platform pager. It also serves a prepared report file for that type as
 * a download. The type is loaded lazily and cached in a field for the request, and the current
 * page number is mirrored into ViewState. Each load queries one page of users and steps back one
 * page if the requested page is empty. Each grid row triggers an extra profile lookup for the
 * names. The download looks up scheduler tasks of the user participation report type and streams
 * the file whose settings name this type.
 */
using System;
using System.Globalization;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core.Data.Entities.Settings;
using EvlaRix.Helpers;

namespace EvlaRix.ModuleAdmin.BulkEmail
{
    public partial class BulkEmailTypeUsers : DialogBase
    {
        private BulkEmailService _bulkEmailService = ServiceFactory.CreateService<BulkEmailService>();
        private SchedulerService _schedulerService = ServiceFactory.CreateService<SchedulerService>();
        private UserService _userService = ServiceFactory.CreateService<UserService>();
        /// <summary>
        /// Backing cache for BulkEmailType. It is null until first read, and stays null when bemtid
        /// is missing or not an integer.
        /// </summary>
        private BulkEmailType _bulkEmailType = null;

        /// <summary>
        /// The type is fetched on first read and reused afterwards; if the service returns null,
        /// the next read queries again. Title, the user query and the download all read Id, Name or
        /// SiteId through this property.
        /// </summary>
        private BulkEmailType BulkEmailType
        {
            get
            {
                if (_bulkEmailType == null)
                {
                    int id = 0;
                    string idPara = Request.QueryString["bemtid"];
                    if (!string.IsNullOrEmpty(idPara) && int.TryParse(idPara, out id))
                    {

                        _bulkEmailType = _bulkEmailService.GetBulkEmailType(id);
                    }
                }
                return _bulkEmailType;
            }
        }

        private int PageSize
        {
            get
            {
                return Configuration.GetDefaultPageSize();
            }
        }

        /// <summary>
        /// One-based page number kept in ViewState. A missing or empty value reads as 1.
        /// </summary>
        private int PageIndex
        {
            get
            {
                int pageIndex = 1;
                if ((ViewState["PageIndex"] != null) && !string.IsNullOrEmpty(ViewState["PageIndex"].ToString()))
                {
                    pageIndex = Convert.ToInt32(this.ViewState["PageIndex"], CultureInfo.InvariantCulture);
                }

                return pageIndex;
            }
            set
            {
                ViewState["PageIndex"] = value;
            }
        }

        public override DialogButtons Buttons
        {
            get
            {
                return DialogButtons.OK;
            }
        }

        public override bool RefreshParentOnClose
        {
            get
            {
                return false;
            }
        }

        public override string Title
        {
            get
            {
                return "Subscribed Users for " + this.BulkEmailType.Name;
            }
        }

        #region Events handling
        /// <summary>
        /// Runs on every request. The pager's size and PostBackPager setting are applied before
        /// LoadBulkEmailTypeUsers so the query and the drawn pager use them.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            pagerUsers.RecordsPerPage = PageSize;
            pagerUsers.PostBackPager = false;
            LoadBulkEmailTypeUsers(true);
        }
        #endregion

        /// <summary>
        /// A pager click reloads with onLoad false, so this call does not rewrite the subscriber
        /// count label.
        /// </summary>
        protected void pagerUsers_PageIndexClick()
        {
            PageIndex = pagerUsers.CurrentPageNumber;
            LoadBulkEmailTypeUsers(false);
        }

        private void LoadBulkEmailTypeUsers(bool onLoad)
        {
            // The page number comes from the pager. The ViewState copy is what the fallback below
            // decrements.
            PageIndex = pagerUsers.CurrentPageNumber;
            var users = _userService.GetPublicUserByBulkEmailTypeIdSiteId(this.BulkEmailType.Id, AdminContext.Current.Site.Id, this.PageSize, this.PageIndex);
            // If the requested page comes back empty but is beyond the first, the previous page is
            // fetched once instead. For example, with 20 users, page size 10 and page 3 requested,
            // page 2 is shown. Only one step back is taken.
            if ((users == null || users.Count == 0) && this.PageIndex > 1)
            {
                this.PageIndex = this.PageIndex - 1;
                users = _userService.GetPublicUserByBulkEmailTypeIdSiteId(this.BulkEmailType.Id, AdminContext.Current.Site.Id, this.PageSize, this.PageIndex);
            }
            // Without a TotalCount the pager total is not updated. The count label is written only
            // on the load-time call.
            if (users != null && users.TotalCount.HasValue)
            {
                pagerUsers.TotalRecords = users.TotalCount.Value;
                if (onLoad)
                {
                    lblUsers.Text = "No of subscribed users: " + users.TotalCount.Value.ToString(CultureInfo.CurrentCulture);
                }
            }

            // With no subscribers there is nothing to export, so the download panel is hidden.
            if (users == null || users.Count == 0)
            {
                pnlDownload.Visible = false;
            }

            this.pagerUsers.CreatePager();
            gvBulkEmailTypeUser.DataSource = users;
            gvBulkEmailTypeUser.DataBind();
        }

        /// <summary>
        /// Email comes from the bound user, and the names come from a separate profile lookup,
        /// which costs one service call per data row.
        /// </summary>
        protected void gvBulkEmailTypeUser_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                PublicUser publicUser = e.Row.DataItem as PublicUser;
                if (publicUser != null)
                {

                    Label lblEmail = e.Row.FindControl("lblEmail") as Label;
                    lblEmail.Text = publicUser.Email;

                    PublicUserProfile userProfile = _userService.GetPublicUserProfileByUserId(publicUser.Id);
                    Label lblFirstName = e.Row.FindControl("lblFirstName") as Label;
                    lblFirstName.Text = userProfile.FirstName;

                    Label lblLastName = e.Row.FindControl("lblLastName") as Label;
                    lblLastName.Text = userProfile.LastName;
                }
            }
        }
        
        protected void btnDownload_Click(object sender, EventArgs e)
        {
            PrepareExcelDownload();
        }

        /// <summary>
        /// Searches the first 100 scheduler tasks of the participation report type for those whose
        /// BulkEmailTypeId setting matches this page's type. Tasks without settings are skipped.
        /// </summary>
        private void PrepareExcelDownload()
        {
            const int pageNumber = 1;
            const int pageSize = 100;
            TaskTypeCollection taskTypes = new TaskTypeCollection { TaskType.DownloadUserParticipatonReport };

            try
            {
                TaskInformationCollection taskInformations = _schedulerService.GetTaskInformation(taskTypes, pageNumber, pageSize);
                if (taskInformations.Count == 0)
                {
                    NotifyHelper.SetMessage("Download report not found.", "error");
                }
                else
                {
                    bool isValid = false;
                    int bulkEmailTypeId = 0;
                    foreach (TaskInformation taskInformation in taskInformations)
                    {
                        if (taskInformation.TaskSettings != null && taskInformation.TaskSettings.Count > 0)
                        {
                            bulkEmailTypeId = Convert.ToInt32(taskInformation.TaskSettings.GetSettingValue("BulkEmailTypeId"), CultureInfo.InvariantCulture);
                            if (this.BulkEmailType.Id == bulkEmailTypeId)
                            {
                                string excelFormat = taskInformation.TaskSettings.GetSettingValue("ExcelFormat");
                                SiteService siteManager = ServiceFactory.CreateService<SiteService>();
                                Site site = siteManager.GetSite(this.BulkEmailType.SiteId);
                                // The file name is the site name, fixed text, the type name and
                                // the stored ExcelFormat suffix, with spaces turned into
                                // underscores. For example, site "Demo Site", type "News" and
                                // ".xlsx" give Demo_Site_Subscribed_UserList_for_News.xlsx.
                                string fileName = site.Name + " Subscribed UserList for " + this.BulkEmailType.Name + excelFormat;
                                fileName = fileName.Replace(' ', '_');
                                string reportPath = taskInformation.TaskSettings.GetSettingValue("UserReportDownloadPath");
                                string userExcelFilePath = Path.Combine(reportPath, fileName);
                                DownLoadExcelFile(userExcelFilePath, fileName);
                                isValid = true;
                            }
                        }
                    }

                    // Reports not found when no task matched this type, including when every
                    // returned task lacked settings.
                    if (!isValid)
                    {
                        NotifyHelper.SetMessage("Download report not found.", "error");
                    }
                }
            }
            catch (FileNotFoundException fe)
            {
                // DownLoadExcelFile signals a missing path, name or file with
                // FileNotFoundException, which becomes the same not-found message. Other
                // exceptions are not caught here.
                NotifyHelper.SetMessage("Download report not found.", "error");
                Log.Error(fe);
            }
        }

        /// <summary>
        /// Streams the file at the given path as an attachment named fileName and then ends the
        /// response. An empty path or name, or a file that does not exist, throws
        /// FileNotFoundException instead.
        /// </summary>
        private void DownLoadExcelFile(string relativeFilePath, string fileName)
        {
            if (!string.IsNullOrEmpty(relativeFilePath) && !string.IsNullOrEmpty(fileName) && System.IO.File.Exists(relativeFilePath))
            {
                System.Web.HttpResponse r;
                r = System.Web.HttpContext.Current.Response;
                // The generic binary type plus an attachment disposition makes the browser save
                // the file rather than display it.
                r.ContentType = "application/octet-stream";
                r.AppendHeader("Content-Disposition", "attachment; filename=" + fileName);
                r.WriteFile(relativeFilePath);
                r.End();
            }
            else
            {
                throw new FileNotFoundException();
            }
        }
    }
}
