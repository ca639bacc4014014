/*
 * Lets an admin download the recipients of a bulk email segment as an Excel workbook, with the
 * segment taken from the "segid" query value. The summary button builds a two-sheet workbook in a
 * temporary folder, fills the recipient sheet page by page, saves it and streams it back. The full
 * button first tries a file already produced by the scheduled segment-recipients task, unless
 * regeneration is ticked. When no such file is found, it builds the workbook directly if the
 * recipient count is under the configured limit, and otherwise queues a message so the report is
 * built offline. The xlsx radio button decides the extension, the workbook version and the queued
 * format.
 */
#region Usings

using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Globalization;
using System.IO;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Data.Entities.Settings;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core.Web.Dto.TemplatesDownload;
using VerticalPlatform.Messaging;
using VerticalPlatform.Admin.Web.UI;
using EvlaRix.Helpers;

#endregion

namespace EvlaRix.ModuleAdmin.BulkEmail
{
    public class SegmentRecipientDownload : DialogBase
    {
        #region Class and Variables Declarations

        /// <summary>
        /// Column titles for the recipient sheet: the user id goes in column A and the email in
        /// column B of row 1.
        /// </summary>
        private const string IdHeader = "Public User Id";
        private const string EmailHeader = "Email";

        /// <summary>
        /// Set in OnLoad and returned by Title, so Title is null before OnLoad runs.
        /// </summary>
        private string _title;
        private int _segmentId;
        /// <summary>
        /// One service instance serves every handler and helper in the page for segment lookup,
        /// counts and rendering.
        /// </summary>
        private BulkEmailService _bulkEmailService = ServiceFactory.CreateService<BulkEmailService>();

        protected RadioButton rdbXls;
        /// <summary>
        /// Only this button's Checked state is read; when it is unchecked every path falls back to
        /// .xls, Excel97to2003 and ExcelFormat.Xls.
        /// </summary>
        protected RadioButton rdbXlsx;
        /// <summary>
        /// When checked, the full download skips the stored scheduler file and always generates or
        /// queues a new report.
        /// </summary>
        protected CheckBox chkRegenerate;
        protected Button btnSummaryDownload;
        protected Button btnFullDownload;

        #endregion

        #region Public Properties

        public override string Title
        {
            get { return _title; }
        }

        /// <summary>
        /// The dialog offers only a Close button.
        /// </summary>
        public override DialogButtons Buttons
        {
            get { return DialogButtons.Close; }
        }

        /// <summary>
        /// Parses "segid" once and caches it in _segmentId; for example "?segid=42" yields 42,
        /// while a missing or non-numeric value yields 0.
        /// </summary>
        private int SegmentId
        {
            get
            {
                string inputSegmentId = Request.QueryString["segid"];
                int currentSegmentId;

                // Zero doubles as "not read yet", so a failed parse leaves 0 and the query string
                // is parsed again on the next access.
                if (this._segmentId == 0 && !string.IsNullOrEmpty(inputSegmentId) && int.TryParse(inputSegmentId, out currentSegmentId))
                {
                    this._segmentId = currentSegmentId;
                }

                return _segmentId;
            }
        }

        #endregion

        #region Event Handlers

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            _title = "Segment Recipient List Download";
        }

        /// <summary>
        /// A segment that cannot be found makes the click do nothing, with no message shown.
        /// </summary>
        protected void btnSummaryDownload_Click(object sender, EventArgs e)
        {
            Segment segment = _bulkEmailService.GetSegment(this.SegmentId);
            if (segment != null)
            {
                CreateExcelFile(segment);
            }
        }

        protected void btnFullDownload_Click(object sender, EventArgs e)
        {
            Segment segment = _bulkEmailService.GetSegment(this.SegmentId);
            bool isRegenerate = false;
            bool fileDownload = false;
            string extension = ".xls";

            if (rdbXlsx.Checked)
            {
                extension = ".xlsx";
            }

            if (chkRegenerate.Checked)
            {
                isRegenerate = true;
            }

            // Stored-file path: the file name is built from the segment id, and the folder comes
            // from the task's "CreateSegmentRecipientsReportDownloadPath" setting.
            if (!isRegenerate)
            {
                var schedulerService = ServiceFactory.CreateService<SchedulerService>();
                TaskInformation taskInformation = schedulerService.GetTaskInformationForSiteAndType(TaskType.CreateSegmentRecipientsAndReport);
                if (taskInformation != null && taskInformation.TaskSettings != null
                    && taskInformation.TaskSettings.Count > 0)
                {
                    // For example, segment 42 with xlsx selected gives
                    // "Segment_Recipients_42.xlsx", which is then joined to the configured folder.
                    string fileName = "Segment_Recipients_" + segment.Id + extension;
                    string pathFromConfig = taskInformation.TaskSettings.GetSettingValue("CreateSegmentRecipientsReportDownloadPath");
                    string filePath = Path.Combine(pathFromConfig, fileName);

                    // DownLoadExcelFile throws FileNotFoundException when the file is absent, and
                    // catching it lets control fall through to generation; on success Response.End
                    // stops the request.
                    try
                    {
                        DownLoadExcelFile(filePath, fileName);
                        fileDownload = true;
                    }
                    catch (FileNotFoundException fnfe)
                    {
                        Log.Warn(fnfe.Message);
                        fileDownload = false;
                    }
                }
            }

            // Reached when regeneration is ticked, the task has no settings, or the stored file is
            // missing.
            if (!fileDownload)
            {
                int recepientCount = _bulkEmailService.GetSegmentRecipientCount(segment.Id);
                try
                {
                    // A count strictly below the limit is built now; a count equal to or above the
                    // limit is queued.
                    if (recepientCount < Configuration.GetExcelReportRecipientLimit)
                    {
                        CreateExeclFileForDirectDownload(segment);
                    }
                    else
                    {
                        var contactService = ServiceFactory.CreateService<ContactService>();
                        ContactInformation logInUserContactInformation = contactService.GetContactInformation(ContactEntityType.User, AdminContext.Current.LoggedUser.Id);
                        // Only the first email address on the logged-in user's contact record is
                        // checked, and that address is the one named in the notice.
                        if (logInUserContactInformation.Emails.Count > 0
                            && !string.IsNullOrEmpty(logInUserContactInformation.Emails[0].Email.EmailAddress))
                        {
                            QueueReportGenerationMessage(segment, AdminContext.Current.LoggedUser.Id);
                            NotifyHelper.SetMessage("Exceed the maximum limit ["
                                                   + Configuration.GetExcelReportRecipientLimit.ToString()
                                                   + "] recipients. Report will be created offline and path will be emailed to "
                                                   + logInUserContactInformation.Emails[0].Email.EmailAddress + "."
                                                   , "info");
                        }
                        else
                        {
                            NotifyHelper.SetMessage("User profile do not have a email address assign."
                                    , "error");
                        }
                    }
                }
                catch (MessagingException me)
                {
                    var message = "Failed to send the request information report download queue error : " + me.InnerException.Message;
                    Log.Error(message);

                    NotifyHelper.SetMessage(message, "error");
                }
            }
        }

        /// <summary>
        /// Packs the segment id as ContentId, the segment's site and the user into
        /// ExcelDownloadInformation and queues it; userId is int.MinValue when it is omitted.
        /// </summary>
        private void QueueReportGenerationMessage(Segment segment, int userId = int.MinValue)
        {
            MessagingService messagingService = ServiceFactory.CreateService<MessagingService>();
            ExcelDownloadInformation excelDownloadInformation = new ExcelDownloadInformation();
            excelDownloadInformation.ContentId = segment.Id;
            excelDownloadInformation.SiteId = segment.SiteId;
            excelDownloadInformation.UserId = userId;

            if (rdbXlsx.Checked)
            {
                excelDownloadInformation.ExcelFormat = ExcelFormat.Xlsx;
            }
            else
            {
                excelDownloadInformation.ExcelFormat = ExcelFormat.Xls;
            }

            messagingService.QueueSegmentRecipientRegenerateMessage(excelDownloadInformation);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Summary download: renders the recipients itself through RenderUserSheet, then streams
        /// the saved file.
        /// </summary>
        private void CreateExcelFile(Segment segment)
        {
            ExcelUtility excelUtility = new ExcelUtility();
            Syncfusion.XlsIO.ExcelEngine excelEngine = null;
            Syncfusion.XlsIO.IWorkbook workbook = null;
            bool isFolderCreated = true;
            bool isFileCreated = false;
            string coreFileName = string.Empty;
            string filePath = string.Empty;
            string extension = ".xls";
            string folderName = "TempLogFiles";
            string rootPath = "~/Platform/Excel/Temp";

            if (rdbXlsx.Checked)
            {
                extension = ".xlsx";
            }

            // Resolves to "~/Platform/Excel/Temp/TempLogFiles"; if the folder cannot be made, the
            // method returns with the error only logged.
            string directoryPath = rootPath + "/" + folderName;
            isFolderCreated = CreateTemporaryFolder(directoryPath);
            if (!isFolderCreated)
                return;

            try
            {
                excelEngine = new Syncfusion.XlsIO.ExcelEngine();
                Syncfusion.XlsIO.IApplication application = excelEngine.Excel;
                // Creates two sheets: index 0 holds the summary and index 1 holds the recipients.
                workbook = application.Workbooks.Create(2);

                if (rdbXlsx.Checked)
                {
                    workbook.Version = Syncfusion.XlsIO.ExcelVersion.Excel2007;
                }
                else
                {
                    workbook.Version = Syncfusion.XlsIO.ExcelVersion.Excel97to2003;
                }

                Syncfusion.XlsIO.IWorksheet summarySheet = workbook.Worksheets[0];
                Syncfusion.XlsIO.IWorksheet UserSheet = workbook.Worksheets[1];

                coreFileName = "Segment Recipients of " + segment.Name;

                string userName = AdminContext.Current.LoggedUser.FirstName + " " + AdminContext.Current.LoggedUser.LastName;
                // The summary header receives the readable title before the extension and
                // character replacement are applied.
                excelUtility.RenderSummaryHeader(summarySheet, string.Empty, DateTime.Now, userName, coreFileName);

                // Example: segment "Q1: Leads" with xlsx gives "Segment Recipients of Q1:
                // Leads.xlsx", which becomes "Segment_Recipients_of_Q1__Leads.xlsx".
                coreFileName = (coreFileName + extension).Replace(' ', '_').Replace(':', '_');
                filePath = directoryPath + "/" + coreFileName;

                RenderUserSheet(UserSheet, summarySheet, segment);

                // The name depends only on the segment name and format, so a later download of the
                // same segment overwrites this file.
                workbook.SaveAs(Server.MapPath(filePath));
                isFileCreated = true;
            }
            catch (VerticalPlatformException vpEx)
            {
                Log.Error(vpEx);
                NotifyHelper.SetMessage(vpEx.Message, "error");
            }
            catch (Syncfusion.XlsIO.ExcelWorkbookNotSavedException workBoolException)
            {
                Log.Error(workBoolException);
                NotifyHelper.SetMessage("Creation of excel report failed.", "error");
            }
            finally
            {
                workbook.Close();
                excelEngine.Dispose();
            }

            // Server.MapPath turns the virtual path into the physical path that File.Exists and
            // WriteFile need.
            if (isFileCreated)
            {
                DownLoadExcelFile(Server.MapPath(filePath), coreFileName);
            }
        }

        /// <summary>
        /// Same steps as CreateExcelFile, except that the service renders both sheets and only a
        /// save failure is caught, which is logged without a user message.
        /// </summary>
        private void CreateExeclFileForDirectDownload(Segment segment)
        {
            ExcelUtility excelUtility = new ExcelUtility();
            Syncfusion.XlsIO.ExcelEngine excelEngine = null;
            Syncfusion.XlsIO.IWorkbook workbook = null;
            bool isFolderCreated = true;
            bool isFileCreated = false;
            string coreFileName = string.Empty;
            string filePath = string.Empty;
            string extension = ".xls";
            string folderName = "TempLogFiles";
            string rootPath = "~/Platform/Excel/Temp";

            if (rdbXlsx.Checked)
            {
                extension = ".xlsx";
            }

            string directoryPath = rootPath + "/" + folderName;
            isFolderCreated = CreateTemporaryFolder(directoryPath);
            if (!isFolderCreated)
                return;

            try
            {
                excelEngine = new Syncfusion.XlsIO.ExcelEngine();
                Syncfusion.XlsIO.IApplication application = excelEngine.Excel;
                workbook = application.Workbooks.Create(2);

                if (rdbXlsx.Checked)
                {
                    workbook.Version = Syncfusion.XlsIO.ExcelVersion.Excel2007;
                }
                else
                {
                    workbook.Version = Syncfusion.XlsIO.ExcelVersion.Excel97to2003;
                }

                Syncfusion.XlsIO.IWorksheet summarySheet = workbook.Worksheets[0];
                Syncfusion.XlsIO.IWorksheet UserSheet = workbook.Worksheets[1];

                coreFileName = "Segment Recipients of " + segment.Name;

                string userName = AdminContext.Current.LoggedUser.FirstName + " " + AdminContext.Current.LoggedUser.LastName;
                excelUtility.RenderSummaryHeader(summarySheet, string.Empty, DateTime.Now, userName, coreFileName);

                coreFileName = (coreFileName + extension).Replace(' ', '_').Replace(':', '_');
                filePath = directoryPath + "/" + coreFileName;

                _bulkEmailService.RenderUserList(segment, UserSheet, summarySheet, int.MaxValue);
               
                workbook.SaveAs(Server.MapPath(filePath));
                isFileCreated = true;
            }
            catch (Syncfusion.XlsIO.ExcelWorkbookNotSavedException workBoolException)
            {
                Log.Error(workBoolException);
            }
            finally
            {
                workbook.Close();
                excelEngine.Dispose();
            }

            if (isFileCreated)
            {
                DownLoadExcelFile(Server.MapPath(filePath), coreFileName);
            }
        }

        /// <summary>
        /// Names the sheet, writes the header in row 1, and then writes one row per recipient from
        /// row 2 on, fetching batches from the service until a null or empty collection comes back.
        /// </summary>
        private void RenderUserSheet(Syncfusion.XlsIO.IWorksheet userSheet, Syncfusion.XlsIO.IWorksheet summarySheet, Segment segment)
        {
            const int recordsPerBatch = 1000;
            const int firstBatchPageSize = 1000;
            int recordsRendered = 0;

            Syncfusion.XlsIO.IWorksheet worksheet = userSheet;
            worksheet.Name = "Segment Recipients";

            int rowIndex = 1;
            int columnIndex = 1;
            int lastRecordIndex = 0;
            int batchSize = firstBatchPageSize;

            worksheet.Range[rowIndex, columnIndex].Value = IdHeader;
            worksheet.Range[rowIndex, columnIndex + 1].Value = EmailHeader;

            rowIndex++;

            //render the row information
            PublicUserCollection userCollection = _bulkEmailService.GetSegmentRecipients(segment.Id, lastRecordIndex, batchSize);
            while (userCollection != null && userCollection.Count > 0)
            {
                foreach (PublicUser user in userCollection)
                {
                    // The invariant culture keeps the id free of culture-specific digit grouping.
                    worksheet.Range[rowIndex, columnIndex].Value = user.Id.ToString(CultureInfo.InvariantCulture);
                    worksheet.Range[rowIndex, columnIndex + 1].Value = user.Email;

                    rowIndex++;
                    recordsRendered++;
                }

                userCollection = _bulkEmailService.GetSegmentRecipients(segment.Id, lastRecordIndex += recordsPerBatch + 1, batchSize = lastRecordIndex + recordsPerBatch);
            }

            // The total is read from TotalCount on the last collection fetched, and it is written
            // to a fixed cell on the summary sheet.
            summarySheet.Range["B14"].Value = "Total Number of recipients - " + userCollection.TotalCount.Value;
        }

        /// <summary>
        /// Streams the file as a binary attachment under fileName; if either argument is empty or
        /// the file does not exist, it throws FileNotFoundException, which the full download relies
        /// on.
        /// </summary>
        private void DownLoadExcelFile(string filePath, string fileName)
        {
            if (!string.IsNullOrEmpty(filePath) && !string.IsNullOrEmpty(fileName) && System.IO.File.Exists(filePath))
            {
                Response.ContentType = "application/octet-stream";
                // Generated names have spaces replaced by underscores before they reach this
                // header.
                Response.AppendHeader("Content-Disposition", "attachment; filename=" + fileName);
                Response.WriteFile(filePath);
                Response.End();
            }
            else
            {
                throw new FileNotFoundException();
            }
        }

        /// <summary>
        /// Maps the virtual path and creates the folder if needed; four exception types are logged
        /// and turned into false, and any other exception propagates.
        /// </summary>
        private bool CreateTemporaryFolder(string directoryPath)
        {
            try
            {
                if (!Directory.Exists(Server.MapPath(directoryPath)))
                {
                    Directory.CreateDirectory(Server.MapPath(directoryPath));
                }
            }
            catch (IOException ioException)
            {
                Log.Error(ioException.Message);
                return false;
            }
            catch (UnauthorizedAccessException unauhorizedAccessException)
            {
                Log.Error(unauhorizedAccessException.Message);
                return false;
            }
            catch (ArgumentException argumentException)
            {
                Log.Error(argumentException.Message);
                return false;
            }
            catch (NotSupportedException notSupportedException)
            {
                Log.Error(notSupportedException.Message);
                return false;
            }

            return true;
        }
        #endregion
    }
}
