/*
 * Lets an administrator add extra email addresses to one bulk-email segment, identified by the
 * "segid" query value. Addresses come from the text box. The upload button can fill that box from
 * the first column of an uploaded .xls or .xlsx sheet, after saving the file under a temporary
 * folder. On save, the text is split on commas and each piece is parsed as a mail address. Only
 * when every piece parses are the addresses not yet stored for the segment saved one by one;
 * otherwise nothing is saved and the box is rewritten with the invalid entries first.
 */
namespace EvlaRix.ModuleAdmin.BulkEmail
{
    #region Using Directives

    using System;
    using System.Collections.Specialized;
    using System.Globalization;
    using System.Linq;
    using System.Web.UI.WebControls;
    using System.Text;
    using System.IO;
    using System.Collections.Generic;

    using Syncfusion.XlsIO;

    using VerticalPlatform.Admin.Web.UI;
    using VerticalPlatform.Core;
    using VerticalPlatform.Core.Data.Collections;
    using VerticalPlatform.Core.Data.Entities;
    using VerticalPlatform.Core.Services;
    using EvlaRix.Helpers;

    #endregion

    /// <summary>
    /// This dialog adds additional email addresses to a segment.
    /// </summary>
    public class AddAdditionalEmailAddresses : DialogBase
    {
        #region Fields

        /// <summary>
        /// Service instance used for the segment lookup, the existing-address query and each
        /// individual save.
        /// </summary>
        private BulkEmailService _bulkEmailService = ServiceFactory.CreateService<BulkEmailService>();

        /// <summary>
        /// Cached segment id; 0 means not yet resolved, so the query string is read again on each
        /// access until a non-zero id parses.
        /// </summary>
        private int _segmentId;

        protected Label lblText;
        protected TextBox txtEmailList;
        protected FileUpload fuEmailListExcel;
        protected RequiredFieldValidator rfvEmailListExcel;
        protected Button btnUpload;
        protected Label lblEmailListExcelFormat;
        protected Label lblEmailExcelListColumns;

        #endregion

        #region Properties

        private int SegmentId
        {
            get
            {
                string segmentId = Request.QueryString["segid"];
                int campaignId = 0;
                // A missing or non-numeric "segid" leaves the result 0, which OnSave treats as no
                // segment and which makes Title fall back to the plain heading.
                if (this._segmentId == 0 && !string.IsNullOrEmpty(segmentId) && int.TryParse(segmentId, out campaignId))
                {
                    this._segmentId = campaignId;
                }

                return this._segmentId;
            }
        }

        #endregion

        #region Button Events

        protected void btnUpload_OnClick(object sender, EventArgs e)
        {
            if (this.fuEmailListExcel.HasFile)
            {
                // Takes the text after the last dot as the extension, so "list.v2.xlsx" gives
                // "xlsx". A name without a dot yields the whole name, which matches neither case.
                // The comparison below is case-sensitive.
                string[] split = this.fuEmailListExcel.PostedFile.FileName.Split('.');
                string extension = split[split.Length - 1].ToString(CultureInfo.InvariantCulture);
                if (extension == "xlsx")
                {
                    // The boolean selects the open path in ReadExcelFile; the sheet only fills the
                    // text box, and nothing is stored until the dialog is saved.
                    string filePath = this.SaveExcelFile(extension);
                    this.ReadExcelFile(filePath, true);
                }
                else if (extension == "xls")
                {
                    string filePath = this.SaveExcelFile(extension);
                    this.ReadExcelFile(filePath, false);
                }
                else
                {
                    NotifyHelper.SetMessage("Invalid file type", "error");
                }
            }
            else
            {
                NotifyHelper.SetMessage("Please select a file", "error");
            }
        }

        #endregion

        #region Excel Methods

        private string SaveExcelFile(string extension)
        {
            // The name is built from the current time as two-digit day, month and year, then a
            // 12-hour clock with an AM/PM designator, so two uploads within the same second get
            // the same name.
            string fileName = "EmailList_" + DateTime.Now.ToString("dd_MM_yy", CultureInfo.InvariantCulture) + "_" + DateTime.Now.ToString("hh_mm_ss_tt", CultureInfo.InvariantCulture) + "." + extension;
            string folderName = "TemporaryFiles";
            string parentFolderPath = "~/ModuleAdmin/BulkEmail";
            string savedFolderName = parentFolderPath + "/" + folderName;

            // Returns the app-relative path with its leading "~", which ReadExcelFile maps again;
            // an empty string signals that the folder could not be created.
            if (this.CreateTemporaryFolder(savedFolderName))
            {
                string filePath = savedFolderName + "/" + fileName;
                this.fuEmailListExcel.SaveAs(Server.MapPath(filePath));
                return filePath;
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// Creates the folder if it is absent and turns the four listed exception kinds into a
        /// logged false; any other exception escapes to the caller.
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
            catch (IOException ex)
            {
                Log.Error(ex.Message);

                return false;
            }
            catch (UnauthorizedAccessException ex)
            {
                Log.Error(ex.Message);

                return false;
            }
            catch (ArgumentException ex)
            {
                Log.Error(ex.Message);

                return false;
            }
            catch (NotSupportedException ex)
            {
                Log.Error(ex.Message);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads column A of the first worksheet from row 1 downwards and stops at the first empty
        /// cell, so a gap ends the list and row 1 is taken as data, not as a header.
        /// </summary>
        private void ReadExcelFile(string filePath, bool isExcel2007)
        {
            if (!string.IsNullOrEmpty(filePath))
            {
                ExcelEngine excelEngine = new ExcelEngine();

                IWorkbook workbook = null;
                IApplication application = excelEngine.Excel;
                try
                {
                    if (isExcel2007)
                    {
                        workbook = application.Workbooks.Open(Server.MapPath(filePath), ExcelOpenType.Automatic);
                        workbook.Version = ExcelVersion.Excel2007;
                    }
                    else
                    {
                        workbook = application.Workbooks.Open(Server.MapPath(filePath));

                    }

                    IWorksheet worksheet = workbook.Worksheets[0];

                    StringBuilder builder = new StringBuilder();

                    int column = 1;
                    int row = 1;
                    while (!string.IsNullOrEmpty(worksheet.Range[row, column].Value))
                    {
                        if (row > 1)
                        {
                            builder.Append(", \n");
                        }
                        builder.Append(worksheet.Range[row, column].Value);

                        row++;
                    }

                    this.txtEmailList.Text = builder.ToString();
                }
                catch (ExcelWorkbookNotSavedException ex)
                {
                    // Only this exception type is turned into a message; any other leaves the
                    // method after the finally block runs.
                    Log.Error(ex);
                    NotifyHelper.SetMessage("Error occurred in reading excel.", "error");
                }
                finally
                {
                    // The workbook and engine are released only when opening succeeded.
                    if (workbook != null)
                    {
                        workbook.Close();
                        excelEngine.Dispose();
                    }
                }
            }
            else
            {
                // An empty path comes from SaveExcelFile when the folder could not be created.
                NotifyHelper.SetMessage("Error occurred in reading excel.", "error");
            }
        }
        #endregion

        /// <summary>
        /// Parses every entered piece with MailAddress and collects the failures. Addresses are
        /// stored only when no piece failed, at least one parsed and a segment id is present.
        /// </summary>
        public override void OnSave()
        {
            StringCollection invalidEmailAddresses = new StringCollection();
            StringCollection validEmailAddresses = new StringCollection();

            foreach (string emailAddress in GetEmailAddressInput())
            {
                try
                {
                    if (!validEmailAddresses.Contains(emailAddress))
                    {
                        System.Net.Mail.MailAddress address = new System.Net.Mail.MailAddress(emailAddress);
                        validEmailAddresses.Add(address.Address);
                    }
                }
                catch (ArgumentException ex)
                {
                    invalidEmailAddresses.Add(emailAddress);
                    Log.Error(ex);
                }
                catch (FormatException ex)
                {
                    invalidEmailAddresses.Add(emailAddress);
                    Log.Error(ex);
                }
            }

            if (invalidEmailAddresses.Count == 0)
            {
                if (validEmailAddresses.Count > 0 && this.SegmentId > 0)
                {
                    // Existing addresses are fetched once. The exact, case-sensitive match below
                    // skips addresses already on the segment, so repeated saves add no duplicates.
                    SegmentAdditionalEmailCollection segmentAdditionalEmails = _bulkEmailService.GetSegmentAdditionalEmailsBySegment(this.SegmentId);
                    foreach (string address in validEmailAddresses)
                    {
                        SegmentAdditionalEmail ae = segmentAdditionalEmails.FirstOrDefault(sae => sae.Email == address);
                        if (ae == null)
                        {
                            ae = new SegmentAdditionalEmail();
                            ae.SegmentId = this.SegmentId;
                            ae.Email = address;

                            _bulkEmailService.SaveSegmentAdditionalEmail(ae);
                        }
                    }

                    base.OnDialogEvent(this, DialogEventResult.Success, "Mail addresses added successfully", true);
                }
                else
                {
                    // Reached for empty input, for which GetEmailAddressInput returns no pieces,
                    // or when no segment id is known.
                    base.OnDialogEvent(this, DialogEventResult.ValidationFailed, "Please enter at least one email address", false);
                }
            }
            else
            {
                SetInvalidDataMessages(invalidEmailAddresses, validEmailAddresses);
            }
        }

        private string[] GetEmailAddressInput()
        {
            string enteredText = this.txtEmailList.Text.Trim();
            string[] emailAddresses = new string[] { };

            if (!string.IsNullOrEmpty(enteredText))
            {
                string input = this.txtEmailList.Text.Trim();

                input = input.Replace("\n", string.Empty);
                input = input.Replace("\r", string.Empty);
                input = input.Replace(" ", string.Empty);

                emailAddresses = input.Split(',');
            }


            return emailAddresses; ;
        }

        /// <summary>
        /// Builds the error text from the invalid pieces and rewrites the box with the invalid
        /// pieces first, then the accepted ones, so the user can correct them in place.
        /// </summary>
        private void SetInvalidDataMessages(StringCollection invalidEmailAddresses, StringCollection validEmailAddresses)
        {
            StringBuilder addresses = new StringBuilder();
            StringBuilder errorMessages = new StringBuilder();
            errorMessages.Append("Invalid email addresses found. (");

            foreach (string invalidEmailAddress in invalidEmailAddresses)
            {
                errorMessages.Append(invalidEmailAddress + ",");
                addresses.Append(invalidEmailAddress.Trim() + ", \n");
            }
            // Drops the comma after the last invalid piece, so {"bad", "x@"} gives a message
            // ending "(bad,x@)". The invalid list is never empty here, so there is always a
            // character to remove.
            errorMessages = errorMessages.Remove(errorMessages.Length - 1, 1);

            errorMessages.Append(")");

            foreach (string validEmailAddress in validEmailAddresses)
            {
                addresses.Append(validEmailAddress.Trim() + ", \n");
            }

            string emailAddresses = addresses.ToString();
            this.txtEmailList.Text = emailAddresses.Remove(emailAddresses.LastIndexOf(",", StringComparison.OrdinalIgnoreCase));

            Log.Error(errorMessages.ToString());
            base.OnDialogEvent(this, DialogEventResult.ValidationFailed, errorMessages.ToString(), false);
        }

        #region IDialog Members

        public override string Title
        {
            get
            {
                // Looked up on each read; an unknown or zero segment id gives the plain heading.
                Segment segment = _bulkEmailService.GetSegment(this.SegmentId);
                if (segment == null)
                {
                    return "Email Addresses";
                }
                return "Email Addresses - " + segment.Name;
            }
        }

        public override bool RefreshParentOnClose
        {
            get
            {
                return true;
            }
        }
        #endregion
    }
}
