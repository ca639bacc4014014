using System;
using System.IO;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Collections.SettingCollections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;

namespace EvlaRix.Platform.Site
{
    /// <summary>
    /// Allows downloading a generated Excel report.
    /// </summary>
    public partial class ExcelReportDownloadList : PageBase
    {
        private string _folderPath = "~/Platform/ExcelReports";

        private SchedulerService _schedulerService = ServiceFactory.CreateService<SchedulerService>();

        // A variable to store the excel report name.
        private string _excelReportName;

        /// <summary>
        /// Get endpoint information.
        /// </summary>
        protected override AdminSubsystem Subsystem
        {
            get { return AdminSubsystem.admin_common_utility; }
        }

        /// <summary>
        /// Get Operation.
        /// </summary>
        protected override AdminOperation Operation
        {
            get { return AdminOperation.ShowSelect; }
        }

        /// <summary>
        /// Triggers when the page init.
        /// </summary>
        /// <param name="e">The event argument.</param>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            Title = "Excel Report Download";

            // The name is read on every request, postbacks included, so the click handler has it.
            if (!string.IsNullOrEmpty(Request.QueryString["xlname"]))
            {
                _excelReportName = Request.QueryString["xlname"];

                lbtnDownloadExcelReport.Text = _excelReportName;
            }

            if (!string.IsNullOrEmpty(Request.QueryString["ctrtid"]))
            {
                int taskId;
                // A non-numeric task id is ignored and the default folder is kept.
                if (int.TryParse(Request.QueryString["ctrtid"], out taskId))
                {
                    TaskSettingCollection settings = _schedulerService.GetTaskSettings(taskId);
                    // This replaces the default folder. If the task has no such setting, the
                    // folder becomes empty and the file name alone is mapped.
                    _folderPath = settings.GetSettingValue("ProductTemplateExcelDownLoadPath", string.Empty);
                }
            }
        }

        /// <summary>
        /// Downloads the excel file, if exists.
        /// </summary>
        /// <param name="excelFileName">The excel file name.</param>
        private void DownloadExcelReport(string excelFileName)
        {
            // Only the file-name part of the requested name is joined to the folder, so any
            // directory part is dropped; for example, "a/b.xlsx" becomes "b.xlsx".
            string folderPath = Path.Combine(_folderPath, Path.GetFileName(excelFileName));

            string filePath = folderPath;

            // The task setting may give an absolute path, which is used as is. Virtual paths such
            // as the "~/" default are not rooted, so they are mapped to a physical path.
            if (!Path.IsPathRooted(folderPath))
            {
                filePath = Server.MapPath(folderPath);
            }

            if (System.IO.File.Exists(filePath))
            {
                Response.ContentType = "application/octet-stream";
                Response.AppendHeader("Content-Disposition", "attachment; filename=" + excelFileName);
                Response.WriteFile(filePath);
                // Ending the response stops the rest of the page from being written after the file
                // content.
                Response.End();
            }
            else
            {
                NotifyHelper.SetMessage("Unable to find the requested file at " + filePath, "error");
            }
        }

        /// <summary>
        /// Triggers the link button clicked event to download
        /// the excel file.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event argument.</param>
        protected void lbtnDownloadExcelReport_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(_excelReportName))
            {
                DownloadExcelReport(_excelReportName);
            }
        }
    }
}
