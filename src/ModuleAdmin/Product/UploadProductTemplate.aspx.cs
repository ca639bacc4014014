/*
 * Upload page for product template workbooks. The upload click checks the extension, saves the
 * file under the configured upload folder with a time-stamped name and opens it. SaveWorkBook then
 * checks the first worksheet's header row: no duplicate headers, some value in row 2, and every
 * mandatory field present. When the checks pass, it saves a task for the logged-in admin and
 * queues the task id for staging and upload. The page itself imports no products. It also offers a
 * download of the file named by the "pxlt" query string, limited to files directly inside the
 * ProductTemplateExcels folder. Results are shown through NotifyHelper.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Transactions;
using Syncfusion.XlsIO;
using StructureMap;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Messaging.Tasks;
using EvlaRix.Helpers;

namespace EvlaRix.ModuleAdmin.Product
{
    public partial class UploadProductTemplate : PageBase
    {

        /// <summary>
        /// Used to read the admin user's contact details, whose first email is stored on the task.
        /// </summary>
        private ContactService _contactService = ServiceFactory.CreateService<ContactService>();

        #region Properties

        #region Subsystem

        /// <summary>
        /// Reports this page to PageBase as part of the Products subsystem.
        /// </summary>
        protected override AdminSubsystem Subsystem
        {
            get { return AdminSubsystem.Products; }
        }

        #endregion

        #region Operation

        /// <summary>
        /// Declares the page as an edit operation.
        /// </summary>
        protected override AdminOperation Operation
        {
            get { return AdminOperation.Edit; }
        }

        #endregion

        #endregion

        #region Form Events

        #region btnUploadFile_Click

        /// <summary>
        /// Upload Product Template,save product Template file into Specific location,validate fields and the create the Task
        /// to perform Product Staging and Upload
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnUploadFile_Click(object sender, EventArgs e)
        {
            ExcelEngine excelEngine = null;
            IWorkbook workbook = null;
            try
            {
                bool isExcel = false;
                var fileExt = string.Empty;
                // With no posted file the click returns without any message.
                if (!fuLoadPreExcel.HasFile) { return; }

                //To Check the File type(i.e;Whether it is Excel or Not)
                bool isValidFile = CheckforFileType(out fileExt);
                // The type is judged by the file name's extension only; the content is not
                // inspected before saving.
                if (!isValidFile)
                {
                    NotifyHelper.SetMessage("Invalid file type", "error");
                    return;
                }

                // "xlsx" files are opened with automatic detection and flagged as Excel 2007.
                // "xls" files use the default open.
                if (fileExt == "xlsx") { isExcel = true; }

                //Give the Uploaded Excel File a unique name and store in a defined location
                var newFileName = "postFinalTemplate" + "_" + DateTime.Now.ToString("dd_MM_yy", CultureInfo.InvariantCulture) + "_" + DateTime.Now.ToString("hh_mm_ss_tt", CultureInfo.InvariantCulture) + "." + fileExt;

                // The folder setting is concatenated directly with the file name when building
                // savePath, so the value needs its trailing directory separator. The file name is
                // "postFinalTemplate_" plus day_month_two-digit-year and a 12-hour time with AM/PM
                // marker.
                var uploadLocation = ConfigurationManager.AppSettings["ProductUploadFolder"];

                if (string.IsNullOrWhiteSpace(uploadLocation))
                {
                    // Caught by the ArgumentException handler below, which shows this message to
                    // the user.
                    throw new ArgumentException("Invalid Product Upload Folder!");
                }

                // The upload folder is created on first use when it does not exist.
                if (!Directory.Exists(uploadLocation))
                {
                    Directory.CreateDirectory(uploadLocation);
                }

                excelEngine = new ExcelEngine();
                IApplication application = excelEngine.Excel;
                string savePath = uploadLocation + newFileName;
                // The file is written to disk before it is opened or validated, so it stays in the
                // folder even when validation rejects it.
                fuLoadPreExcel.SaveAs(savePath);


                //Open the Uploaded Excel file to perform operation
                if (isExcel)
                {
                    workbook = application.Workbooks.Open(savePath, ExcelOpenType.Automatic);
                    workbook.Version = ExcelVersion.Excel2007;
                }
                else
                {
                    workbook = application.Workbooks.Open(savePath);
                }

                // All header checks and task creation happen in SaveWorkBook, which reports its
                // own messages and returns normally.
                SaveWorkBook(workbook, newFileName);
            }
            catch (UnauthorizedAccessException ex)
            {
                NotifyHelper.SetMessage("File cannot be saved. Unauthorized access.", "error");
                Log.Error(ex);
            }
            catch (NotImplementedException ex)
            {
                NotifyHelper.SetMessage("Invalid content exists.", "error");
                Log.Error(ex);
            }
            catch (ExcelWorkbookNotSavedException ex)
            {
                NotifyHelper.SetMessage("Template upload failed.", "error");
                Log.Error(ex);
            }
            catch (OutOfMemoryException ex)
            {
                NotifyHelper.SetMessage("Template upload failed.", "error");
                Log.Error(ex);
            }
            catch (NotSupportedException ex)
            {
                NotifyHelper.SetMessage("Template upload failed.", "error");
                Log.Error(ex);
            }
            catch (NullReferenceException ex)
            {
                NotifyHelper.SetMessage("Template upload failed.", "error");
                Log.Error(ex);
            }
            catch (InvalidDataException ex)
            {
                NotifyHelper.SetMessage("Template upload failed.", "error");
                Log.Error(ex);
            }
            catch (ArgumentException ex)
            {
                // ArgumentException shows its own message, such as the missing upload folder,
                // while the other handlers show fixed text. Every handler logs the exception.
                NotifyHelper.SetMessage(ex.Message, "error");
                Log.Error(ex);
            }
            finally
            {
                // The opened workbook is closed and the Excel engine disposed, both inside this
                // check.
                if (workbook != null)
                {
                    workbook.Close();
                    excelEngine.Dispose();
                }
            }
        }

        #endregion

        #region SaveWorkBook

        /// <summary>
        ///To Save the Uploaded Excel file,Perform Staging and Upload,Records Log for the operation.
        /// </summary>
        /// <param name="workbook"></param>
        /// <param name="newFileName"></param>
        private void SaveWorkBook(IWorkbook workbook, string newFileName)
        {
            // Only first worksheet to be imported
            var columnCount = 1;
            // Counts headers that exactly match a mandatory field name. The count is compared with
            // the number of mandatory fields after the scan.
            var sheetCnt = 0;
            // Only the first worksheet is read. Range indices start at 1, so Range[1, c] is the
            // header row.
            IWorksheet sheet = workbook.Worksheets[0];
            var errorMessageString = new System.Text.StringBuilder();

            // Used as a set of header names. Adding a repeated header throws ArgumentException,
            // which is how duplicates are detected.
            var columnDictionary = new Dictionary<string, string>();
            // A comma-separated list of required header names, matched with case-sensitive string
            // equality.
            var mandatoryfields = ProductService.ProductUploadTemplateMandatoryFields;
            var mandatoryFieldCollection = mandatoryfields.Split(',');
            var validfieldsCollection = new ArrayList();

            //To Get the no. of columns and collect the mandatory fields present in the Excel file
            while (!string.IsNullOrEmpty(sheet.Range[1, columnCount].Value))
            {
                // Example: headers "Name", "Price" and then a blank cell. The loop reads columns 1
                // and 2 and stops at column 3, leaving columnCount at 3.
                var columnValue = sheet.Range[1, columnCount].Value;

                IEnumerable<string> colPresence = mandatoryFieldCollection.Where(items => items.Equals(columnValue));

                if (colPresence.Count() != 0)
                {
                    sheetCnt++;
                    validfieldsCollection.Add(columnValue);
                }

                columnCount++;

                try
                {
                    // A repeated header aborts the whole upload with one message before any task
                    // is created.
                    columnDictionary.Add(columnValue, columnValue);
                }
                catch (ArgumentException)
                {
                    NotifyHelper.SetMessage("Duplicate Fields Exists in the Excel File.", "error");
                    return;
                }
            }

            // Scans row 2 from column 1 while the index is below the header count and stops at the
            // first non-blank cell. Example with 3 headers: columns 1 and 2 are checked, and if
            // both are blank rowindex reaches 3 and the file is rejected as empty.
            var rowindex = 1;

            while (rowindex < columnDictionary.Count)
            {
                if (!string.IsNullOrEmpty(sheet.Range[2, rowindex].Value.Trim()))
                {
                    break;
                }
                rowindex++;
            }

            if (columnDictionary.Count == rowindex)
            {
                NotifyHelper.SetMessage("No Values in the Excel File.", "error");
                return;
            }

            // Duplicates were already rejected, so each mandatory header counted at most once. Any
            // shortfall means at least one mandatory name is missing.
            if (sheetCnt != mandatoryFieldCollection.Length)
            {
                errorMessageString.Append("Mandatory field(s) missing(make sure field(s) is(are) in correct case) from the excel are  :");

                foreach (var field in mandatoryFieldCollection)
                {
                    if (!validfieldsCollection.Contains(field))
                    {
                        // Each missing name is appended followed by ", ".
                        errorMessageString.AppendFormat("{0}, ", field);
                    }
                }
                // Removes the comma of the final ", ": "A, B, " becomes "A, B " before the message
                // is shown.
                errorMessageString.Remove(errorMessageString.Length - 2, 1);
                NotifyHelper.SetMessage(errorMessageString.ToString(), "error");
                return;
            }

            try
            {
                // The container is configured before the task service is resolved from it.
                Bootstrapper.BootstrapStructureMap();
                var taskService = ObjectFactory.GetInstance<VP.Rapid.Application.Tasks.ITaskService>();
                // Contact details of the logged-in admin. The first email address becomes the
                // task's completion-notice address.
                ContactInformation contact = _contactService.GetContactInformation(ContactEntityType.AdminUser, AdminContext.Current.LoggedUser.Id);
                if (AdminContext.Current.LoggedUser == null)
                {
                    NotifyHelper.SetMessage("Error occurred. Please Contact the Administrator.", "error");
                    Log.Error("Logged in User Id is null in Product Template Upload.");
                }
                else if (contact.Emails.Count == 0 || string.IsNullOrEmpty(contact.Emails.First().Email.EmailAddress))
                {
                    NotifyHelper.SetMessage("Error occurred. Please Contact the Administrator.", "error");
                    Log.Error("Email is Empty for Logged in User.");
                }
                else
                {
                    //Create task for product staging and upload
                    var task = new VP.Rapid.Domain.Tasks.Task();
                    task.Name = newFileName;
                    // New tasks start in the in-process state and carry no vendor.
                    task.Status = (int)TaskStatus.Inprocess;
                    task.VendorId = null;
                    // The task is flagged as manufacturer only when the dropdown value is exactly
                    // "Manufacturer".
                    task.IsManufacturer = ddlManuSeller.SelectedValue == "Manufacturer";
                    task.Created = DateTime.Now;
                    task.SiteId = AdminContext.Current.Site.Id;
                    task.UserId = AdminContext.Current.LoggedUser.Id;
                    task.Email = contact.Emails.First().Email.EmailAddress; //sends task complete email to current admin user
                    // Saved before queuing because the queued message carries task.Id.
                    taskService.Save(task);

                    //Send task queue messages
                    var msgService = ServiceFactory.CreateService<MessagingService>();
                    // Queues the staging-and-upload message for the saved task. Processing happens
                    // outside this request.
                    msgService.QueueProductStagingUpload(task.Id);

                    NotifyHelper.SetMessage("File scheduled to upload.", "ok");
                }
            }
            catch (TransactionAbortedException)
            {
                const string errorMessage = "Products not saved.";

                NotifyHelper.SetMessage(errorMessage, "error");
            }
            catch (DataException ex)
            {
                // The DataException text is shown to the user as-is.
                NotifyHelper.SetMessage(ex.Message.ToString(), "error");
            }
        }

        #endregion

        #region CheckforFileType

        /// <summary>
        ///To Check The uploaded File whether it is Excel or Not and Get its File Extension.
        /// </summary>
        /// <param name="fileExt"></param>
        /// <returns></returns>
        private bool CheckforFileType(out string fileExt)
        {
            // The extension is the text after the last dot of the client file name, compared
            // case-sensitively. "a.b.xlsx" gives "xlsx" and is accepted, while "Book.XLSX" is
            // rejected. A name without a dot yields the whole name.
            var fileArray = fuLoadPreExcel.PostedFile.FileName.Split('.');
            fileExt = fileArray[fileArray.Length - 1].ToString();
            if ((fileExt == "xlsx") || (fileExt == "xls"))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion

        #endregion

        #region Page_Load

        /// <summary>
        /// Page_Load,Get Download link if user coming from previous page
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // The download panel is hidden on every request and shown only when "pxlt" is present.
            Title = "Product Template Upload";
            divDownloadFile.Visible = false;
            // Only the parameter's presence is checked. An empty value still shows the link, but
            // clicking it does nothing.
            if (Request.QueryString["pxlt"] != null)
            {
                lbtnDownloadExcel.Visible = true;
                lbtnDownloadExcel.Text = "Download the final excel template here...";
                divDownloadFile.Visible = true;
            }
        }

        #endregion

        #region lbtnDownloadExcel_Click

        /// <summary>
        /// lbtnDownloadExcel_Click,To Download the Generated Final Excel Template.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void lbtnDownloadExcel_Click(object sender, EventArgs e)
        {
            var fileName = Request.QueryString["pxlt"];
            if (!(string.IsNullOrEmpty(fileName)))
            {
                const string destPath = "~/ModuleAdmin/Product/ProductTemplateExcels/";
                // Names containing characters not allowed in a file name end the request handler
                // without a response change.
                if (fileName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                {
                    return;
                }

                // The resolved folder is trimmed of its trailing separator, so it compares equal
                // to the directory name of a file directly inside it.
                var folder = Path.GetFullPath(Server.MapPath(destPath)).TrimEnd(Path.DirectorySeparatorChar);
                var fullPath = Path.GetFullPath(Path.Combine(folder, fileName));
                // Only files directly in the template folder are served. For example, ".."
                // resolves to the parent folder, whose directory name differs, so the method
                // returns.
                if (!string.Equals(Path.GetDirectoryName(fullPath), folder, StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }

                var path = ResolveUrl(destPath + fileName);

                Response.ContentType = "application/octet-stream";
                // The attachment name sent to the browser is the query value as given.
                Response.AppendHeader("Content-Disposition", "attachment; filename=" + fileName);
                Response.WriteFile(fullPath);
                // Ends the response after the file bytes, so no page markup follows them.
                Response.End();
            }
        }

        #endregion
    }
}
