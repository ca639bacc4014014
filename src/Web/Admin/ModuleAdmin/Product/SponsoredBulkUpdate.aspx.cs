/*
 * Runs a page where an admin uploads a spreadsheet of sponsored-product settings for the vendor
 * given by the "vid" query string, checks it, stages the rows, and then confirms, rejects or
 * downloads the result. ProcessExcel_Click saves the upload under a unique name and opens it with
 * Syncfusion XlsIO. It strips blank rows and runs ValidateFields over the headers, the page
 * defaults and every data row. If all pass, Save inserts the rows in batches through
 * SponsoredProductBulkUpdateService, tagged with the file name, and DisplaySummary shows counts
 * and reveals the confirm and reject buttons. A hidden field carries that file name into later
 * postbacks, where confirm applies the chosen upload type, reject removes the staged records and
 * download streams a generated workbook. Dropdown defaults fill any cell a row leaves empty.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core.Web.UI.Extensions;
using EvlaRix.Helpers;
using Syncfusion.XlsIO;

namespace EvlaRix.ModuleAdmin.Product
{
    public partial class SponsoredBulkUpdate : PageBase
    {
        /// <summary>
        /// Page-wide defaults that PopulateDefaultValues fills from the form before rows are
        /// mapped; GetBatchesToSave puts them into any row whose cell for that column is empty.
        /// </summary>
        private int _defaultFeaturedStatus;
        private double _defaultSearchRank;
        private DateTime _defaultStartDate;
        private DateTime _defaultEndDate;
        /// <summary>
        /// Product and bulk-update services, both built through ServiceFactory; every database
        /// check and staging call below goes through them.
        /// </summary>
        private readonly ProductService _productService = ServiceFactory.CreateService<ProductService>();
        private readonly SponsoredProductBulkUpdateService _productBulkUpdateService = ServiceFactory.CreateService<SponsoredProductBulkUpdateService>();
        /// <summary>
        /// Generated upload name for the current request only; later postbacks read it back from
        /// hdnSourceFileName instead.
        /// </summary>
        private string _newFileName = string.Empty;
        
        /// <summary>
        /// Tells the base page that this page performs an edit operation.
        /// </summary>
        protected override AdminOperation Operation
        {
            get { return AdminOperation.Edit; }
        }

        /// <summary>
        /// Tells the base page that this page belongs to the marketing subsystem.
        /// </summary>
        protected override AdminSubsystem Subsystem
        {
            get { return AdminSubsystem.Marketing; }
        }

        /// <summary>
        /// Vendor id from the "vid" query string; it is 0 when the parameter is missing or is not
        /// an integer, because TryParse leaves the out value at 0 on failure.
        /// </summary>
        private int VendorId
        {
            get
            {
                int id;
                int.TryParse(Request.QueryString["vid"], out id);
                return id;
            }
        }

        /// <summary>
        /// Builds the dropdown options on the first request only; postbacks skip this so the
        /// options are not added a second time.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            if (!IsPostBack)
            {
                FillDropDownLists();
            }
        }

        /// <summary>
        /// Each option's value is the enum's numeric value, formatted with the invariant culture,
        /// and its text is the enum's display name.
        /// </summary>
        private void FillDropDownLists()
        {
            defaultStartDate.Items.Add(new ListItem(SponsoredProductStartDate.Today.DisplayName(), ((int)SponsoredProductStartDate.Today).ToString(CultureInfo.InvariantCulture)));
            defaultStartDate.Items.Add(new ListItem(SponsoredProductStartDate.Tomorrow.DisplayName(), ((int)SponsoredProductStartDate.Tomorrow).ToString(CultureInfo.InvariantCulture)));
            defaultStartDate.Items.Add(new ListItem(SponsoredProductStartDate.SelectDate.DisplayName(), ((int)SponsoredProductStartDate.SelectDate).ToString(CultureInfo.InvariantCulture)));

            // Featured-status captions are looked up per vendor parameter type and the current
            // site id, so the wording can differ between sites.
            defaultFeaturedStatus.Items.Add(new ListItem(Rank.Premier.DisplayName(ParameterType.Vendor, AdminContext.Current.Site.Id),((int)Rank.Premier).ToString(CultureInfo.InvariantCulture)));
            defaultFeaturedStatus.Items.Add(new ListItem(Rank.Standard.DisplayName(ParameterType.Vendor, AdminContext.Current.Site.Id),((int)Rank.Standard).ToString(CultureInfo.InvariantCulture)));

            defaultEndDate.Items.Add(new ListItem(SponsoredProductEndDate.QUARTERLY.DisplayName(), ((int)SponsoredProductEndDate.QUARTERLY).ToString(CultureInfo.InvariantCulture)));
            defaultEndDate.Items.Add(new ListItem(SponsoredProductEndDate.HALFYEARLY.DisplayName(), ((int)SponsoredProductEndDate.HALFYEARLY).ToString(CultureInfo.InvariantCulture)));
            defaultEndDate.Items.Add(new ListItem(SponsoredProductEndDate.NINE_MONTHS.DisplayName(), ((int)SponsoredProductEndDate.NINE_MONTHS).ToString(CultureInfo.InvariantCulture)));
            defaultEndDate.Items.Add(new ListItem(SponsoredProductEndDate.YEARLY.DisplayName(), ((int)SponsoredProductEndDate.YEARLY).ToString(CultureInfo.InvariantCulture)));
            defaultEndDate.Items.Add(new ListItem(SponsoredProductEndDate.TOTEN.DisplayName(), ((int)SponsoredProductEndDate.TOTEN).ToString(CultureInfo.InvariantCulture)));
            defaultEndDate.Items.Add(new ListItem(SponsoredProductEndDate.SelectDate.DisplayName(), ((int)SponsoredProductEndDate.SelectDate).ToString(CultureInfo.InvariantCulture)));

            // Upload type decides which service update confirmToProduction_Click runs later,
            // through UpdateProductInformation.
            uploadType.Items.Add(new ListItem(SponsoredProductBulkUploadType.Additive.DisplayName(), ((int)SponsoredProductBulkUploadType.Additive).ToString(CultureInfo.InvariantCulture)));
            uploadType.Items.Add(new ListItem(SponsoredProductBulkUploadType.Complete.DisplayName(), ((int)SponsoredProductBulkUploadType.Complete).ToString(CultureInfo.InvariantCulture)));
        }

        /// <summary>
        /// Resets every default input and hides the confirm and reject controls, so a new upload
        /// starts from a blank form.
        /// </summary>
        protected void CancelProduct_Click(object sender, EventArgs e)
        {
            defaultStartDate.ClearSelection();
            defaultEndDate.ClearSelection();
            defaultFeaturedStatus.ClearSelection();
            uploadType.ClearSelection();
            defaultSearchRank.Text = string.Empty;
            otherStartDate.Text = string.Empty;
            otherEndDate.Text = string.Empty;
            DisableSaveElements();
        }

        /// <summary>
        /// Handles the upload: save the file, open it, clean it, validate it, and if it passes,
        /// stage the rows and show the pre-save summary. Any exception is shown to the user and
        /// logged instead of being rethrown.
        /// </summary>
        protected void ProcessExcel_Click(object sender, EventArgs e)
        {
            ExcelEngine excelEngine = null;
            IWorkbook workbook = null;
            try
            {
                bool isXlsx = false;

                string fileExtension = string.Empty;

                // With no posted file the handler returns without any message.
                if (!productExcelUpload.HasFile)
                {
                    return;
                }

                string sourceFileName = productExcelUpload.PostedFile.FileName;
                bool isValid = PathHelper.ValidateExcelFileType(sourceFileName, out fileExtension);

                if (!isValid)
                {
                    NotifyHelper.SetMessage("Invalid file type " + fileExtension, "error");
                    return;
                }

                // ValidateExcelFileType returns the extension without its dot, so "xlsx" alone
                // turns on the Excel 2007 open path.
                if (fileExtension == "xlsx")
                    isXlsx = true;

                // Builds a unique name from the vendor id, the date, the 12-hour time with AM/PM
                // and the milliseconds. For vendor 42 the pattern is
                // productBulkUpdate_42_dd_MM_yy_hh_mm_ss_tt_ms.xlsx, with each field filled in.
                _newFileName = string.Format("productBulkUpdate_{0}_{1}_{2}_{3}.{4}", VendorId, DateTime.Now.ToString("dd_MM_yy", CultureInfo.InvariantCulture), DateTime.Now.ToString("hh_mm_ss_tt", CultureInfo.InvariantCulture), DateTime.Now.Millisecond, fileExtension);
                // Kept in a hidden field because _newFileName does not survive the postback;
                // confirm, reject and download all find the staged records by this name.
                hdnSourceFileName.Value = _newFileName;

                string uploadFolder = ConfigurationManager.AppSettings["ProductBulkUpdateFolder"];
                if (!Directory.Exists(uploadFolder))
                {
                    Directory.CreateDirectory(uploadFolder);
                }

                // Folder and name are joined by plain concatenation, so the
                // ProductBulkUpdateFolder setting has to end with a directory separator.
                string newFilePath = uploadFolder + _newFileName;
                productExcelUpload.SaveAs(newFilePath);

                excelEngine = new ExcelEngine();
                IApplication application = excelEngine.Excel;

                if (isXlsx)
                {
                    // The xlsx branch opens the file with automatic type detection and sets the
                    // workbook version to Excel 2007; other accepted types use the default open.
                    workbook = application.Workbooks.Open(newFilePath, ExcelOpenType.Automatic);
                    workbook.Version = ExcelVersion.Excel2007;
                }
                else
                {
                    workbook = application.Workbooks.Open(newFilePath);
                }

                // Blank rows are removed before the empty check and before validation, so trailing
                // empty lines neither count as records nor produce row errors.
                workbook = CleanWorkSheetUsedRange(workbook);

                if (workbook.Worksheets[0].UsedRange.Rows.Length == 0)
                {
                    EvlaRix.Helpers.NotifyHelper.SetMessage("Empty document detected.", "error");
                    return;
                }

                if (ValidateFields(workbook))
                {
                    // Subtracts one for the header row, so a sheet with a header and 25 data rows
                    // reports 25.
                    int recordCount = workbook.Worksheets[0].UsedRange.Rows.Count() - 1;
                    Save(workbook, _newFileName);
                    DisplaySummary(_newFileName, recordCount, VendorId);
                }
                else
                {
                    // On failed validation both the confirm controls and the post-save controls
                    // are hidden, and the grid keeps the per-row errors that ValidateFields bound.
                    DisableSaveElements();
                    DisableSaveSucessElements();
                }
            }
            catch (Exception ex)
            {
                EvlaRix.Helpers.NotifyHelper.SetMessage(ex.Message, "error");
                Log.Error(ex);
            }
            finally
            {
                // Closes without saving and disposes the engine only if a workbook was opened. An
                // early return or exception before opening leaves both null, and the engine is not
                // disposed on that path.
                if (workbook != null)
                {
                    workbook.Close(false);
                    excelEngine.Dispose();
                }
            }
        }

        /// <summary>
        /// Walks the used range of the first sheet from the bottom up, so deleting a row never
        /// shifts a row that has not been visited yet. The +1 turns the zero-based position in the
        /// range into the sheet's one-based row number, which lines up when the used range starts
        /// at row 1.
        /// </summary>
        private IWorkbook CleanWorkSheetUsedRange(IWorkbook workbook)
        {
            IWorksheet sheet = workbook.Worksheets[0];
            IRange range = workbook.Worksheets[0].UsedRange;
            for (int index = range.Rows.Count() - 1; index >= 0; index--)
            {
                if (range.Rows[index].IsBlank)
                {
                    sheet.DeleteRow(index + 1);
                }
            }
            return workbook;
        }

        /// <summary>
        /// Runs the service's duplicate, ignore and empty-catalog steps on the staged records
        /// before the chosen update. Upload-type index 1 calls AdditiveDataUpdate and index 2 calls
        /// CompleteDataUpdate with the vendor id; any other index runs neither.
        /// </summary>
        private void UpdateProductInformation(string fileName)
        {
            _productBulkUpdateService.PopulateExternalDuplicates(fileName);
            _productBulkUpdateService.PopulateIgnoredProducts(fileName);
            _productBulkUpdateService.UpdateEmptyCatalogNumbers(fileName);

            if (uploadType.SelectedIndex == 1)
            {
                _productBulkUpdateService.AdditiveDataUpdate(fileName);
            }
            else if (uploadType.SelectedIndex == 2)
            {
                _productBulkUpdateService.CompleteDataUpdate(fileName, VendorId);
            }
        }

        /// <summary>
        /// Must run before GetBatchesToSave reads the defaults. The parses throw on bad text, so
        /// this is only reached after ValidateFields has accepted the page's search rank.
        /// </summary>
        private void PopulateDefaultValues()
        {
            _defaultFeaturedStatus = int.Parse(defaultFeaturedStatus.SelectedItem.Value);
            _defaultSearchRank = double.Parse(defaultSearchRank.Text);
            _defaultStartDate = GetStartDate();
            _defaultEndDate = GetEndDate();
        }

        /// <summary>
        /// Adds the chosen period to the start date, using AddMonths or AddYears. A start on the
        /// 31st plus three months lands on the last day of a shorter month because AddMonths clamps
        /// the day. SelectDate and any unmatched value fall back to today.
        /// </summary>
        private DateTime GetDefaultEndDate(SponsoredProductEndDate endDate, DateTime startDate)
        {
            switch (endDate)
            {
                case SponsoredProductEndDate.NINE_MONTHS:
                    return startDate.AddMonths(9);
                case SponsoredProductEndDate.YEARLY:
                    return startDate.AddYears(1);
                case SponsoredProductEndDate.HALFYEARLY:
                    return startDate.AddMonths(6);
                case SponsoredProductEndDate.TOTEN:
                    return startDate.AddYears(10);
                case SponsoredProductEndDate.QUARTERLY:
                    return startDate.AddMonths(3);
            }
            return DateTime.Today;
        }

        /// <summary>
        /// Today and Tomorrow map to today and today plus one day; any other value, SelectDate
        /// included, gives today.
        /// </summary>
        private DateTime GetDefaultStartDate(SponsoredProductStartDate startDate)
        {
            switch (startDate)
            {
                case SponsoredProductStartDate.Today:
                    return DateTime.Today;
                case SponsoredProductStartDate.Tomorrow:
                    return DateTime.Today.AddDays(1);
            }
            return DateTime.Today;
        }

        /// <summary>
        /// Skips the first used row, which ValidateFields requires to hold the headers, and returns
        /// only the data rows.
        /// </summary>
        private IRange[] GetRowCollectionWithoutHeaderRow(IWorkbook workbook)
        {
            return workbook.Worksheets[0].UsedRange.Rows.Skip(1).ToArray();
        }

        /// <summary>
        /// Sends the data rows to the service in batches of SponsoredProductUpdateBatchSize, or 10
        /// if the setting is missing, not an integer or not positive. For example, 25 rows with a
        /// batch size of 10 give three insert calls of 10, 10 and 5.
        /// </summary>
        private void Save(IWorkbook workbook, string fileName)
        {
            int batchSize = 10;
            PopulateDefaultValues();
            IRange[] rows = GetRowCollectionWithoutHeaderRow(workbook);
            // TryParse sets batchSize to 0 when it fails, so the default of 10 must be restored
            // here or the loop would never shrink rows.
            if (!int.TryParse(ConfigurationManager.AppSettings["SponsoredProductUpdateBatchSize"], out batchSize) || batchSize <= 0)
            {
                batchSize = 10;
            }
            var headerRow = workbook.Worksheets[0].UsedRange.Rows[0];
            while (rows.Any())
            {
                var batchedRows = rows.Take(batchSize);
                // The remainder is materialized with ToArray before the next pass, so the rows
                // taken for this batch are dropped and Any() ends the loop once every row has been
                // taken.
                rows = rows.Skip(batchSize).ToArray();
                var batchesToSave = GetBatchesToSave(batchedRows, headerRow, fileName);
                _productBulkUpdateService.SponsoredProductBulkUpdateInsert(batchesToSave);
            }
        }

        /// <summary>
        /// Maps each row to a SponsoredProduct by matching every cell to its header text, so the
        /// mapping follows column names rather than positions, and columns with other headers are
        /// ignored. Empty status, rank and date cells take the page defaults. Non-empty cells are
        /// parsed with the current culture and throw if they don't parse.
        /// </summary>
        private List<SponsoredProduct> GetBatchesToSave(IEnumerable<IRange> batch, IRange headers, string fileName)
        {
            var sponsoredProducts = new List<SponsoredProduct>();
            foreach (var row in batch)
            {
                var sponsoredProduct = new SponsoredProduct
                {
                    VendorId = VendorId,
                    SourceFileName = fileName
                };

                for (int colIndex = 0; colIndex < row.Columns.Count(); colIndex++)
                {
                    string headerText = headers.Columns[colIndex].Value;
                    string value = row.Columns[colIndex].Value;
                    switch (headerText)
                    {
                        // An empty Product Id cell leaves ProductId at its default, so such a row
                        // is identified by catalog number alone.
                        case "Product Id":
                            if(!string.IsNullOrEmpty(value))
                                sponsoredProduct.ProductId = int.Parse(value);
                            break;
                        case "Catalog Number":
                            sponsoredProduct.CatalogNumber = value;
                            break;
                        case "Featured Status":
                            sponsoredProduct.FeaturedStatus = string.IsNullOrEmpty(value) ? _defaultFeaturedStatus : int.Parse(row.Columns[colIndex].Value);
                            break;
                        case "Search Rank":
                            sponsoredProduct.SearchRank = string.IsNullOrEmpty(value) ? _defaultSearchRank : double.Parse(row.Columns[colIndex].Value);
                            break;
                        case "Start Date":
                            sponsoredProduct.StartDate = string.IsNullOrEmpty(value) ? _defaultStartDate : DateTime.Parse(row.Columns[colIndex].Value);
                            break;
                        case "End Date":
                            sponsoredProduct.EndDate = string.IsNullOrEmpty(value) ? _defaultEndDate : DateTime.Parse(row.Columns[colIndex].Value);
                            break;
                    }
                }
                sponsoredProducts.Add(sponsoredProduct);
            }
            return sponsoredProducts;
        }

        /// <summary>
        /// Rebinds the shared grid with the product id and processing status of each record the
        /// service holds for this file name.
        /// </summary>
        private void DisplayFinalSummary(string fileName)
        {
            var collection = _productBulkUpdateService.GetSponsoredProductListForFile(fileName);
            summaryGrid.DataSource = collection.Select(p => new { p.ProductId, StatusMessage = p.ProcessStatus });
            summaryGrid.DataBind();
        }

        /// <summary>
        /// Pairs the file's own row count with the service's counts for this file and vendor, shows
        /// them as name/value rows, and then reveals the confirm and reject controls while hiding
        /// the post-save ones.
        /// </summary>
        private void DisplaySummary(string fileName, int productsCountInFile, int vendorId)
        {
            var bulkUpdateSummery = _productBulkUpdateService.GetSponsoredBulkUpdateSummaryInfo(fileName, vendorId);
            var dataMappings = new Dictionary<string, int>
                               {
                            { "Number of products found in the file", productsCountInFile },
                            { "Number of products found in the database", bulkUpdateSummery.ProductsFound },
                            { "Number of disabled products", bulkUpdateSummery.DisabledProducts },
                            { "Number of products currently featured", bulkUpdateSummery.CurrentlyFeatured },
                            { "Number of internal duplicates in the file", bulkUpdateSummery.InternalDuplicates },
                            { "Number of external duplicates in the file", bulkUpdateSummery.ExternalDuplicates }
                                   };

            summaryGrid.DataSource = dataMappings.Select(p => new { Name = p.Key, Value = p.Value });
            summaryGrid.DataBind();
            EnableSaveElements();
            DisableSaveSucessElements();
        }

        /// <summary>
        /// Confirm button, reject button and confirmation message are shown and hidden together as
        /// one group.
        /// </summary>
        private void EnableSaveElements()
        {
            confirmToProduction.Visible = true;
            rejectToProduction.Visible = true;
            confirmSaveMessage.Visible = true;
        }

        private void DisableSaveElements()
        {
            confirmToProduction.Visible = false;
            rejectToProduction.Visible = false;
            confirmSaveMessage.Visible = false;
        }

        /// <summary>
        /// Save message and download button form the post-save group, shown only after a confirm.
        /// </summary>
        private void EnableSaveSucessElements()
        {
            saveMessage.Visible = true;
            downloadExcel.Visible = true;
        }

        private void DisableSaveSucessElements()
        {
            saveMessage.Visible = false;
            downloadExcel.Visible = false;
        }

        private IRange GetHeaderRow(IWorkbook workbook)
        {
            return workbook.Worksheets[0].UsedRange.Rows[0];
        }

        /// <summary>
        /// Checks the sheet in a fixed order and stops at the first header or page-default problem.
        /// It then collects every data-row error, binds them to the grid keyed by sheet row number,
        /// and returns false if any row failed.
        /// </summary>
        private bool ValidateFields(IWorkbook workbook)
        {
            var headerColumnCheck = new Dictionary<int, string>();
            var worksheet = workbook.Worksheets[0];
            // Keys are the one-based sheet column numbers of the expected headers, in order; the
            // per-row checks below pass these keys as column indexes.
            var headersCollection = new Dictionary<int, string>
                                    {
                                        {1, "Product Id"},
                                        {2, "Catalog Number"},
                                        {3, "Featured Status"},
                                        {4, "Search Rank"},
                                        {5, "Start Date"},
                                        {6, "End Date"}
                                    };
            bool isValid = true;
            var headerRow = GetHeaderRow(workbook);

            // First pass: each of the first six header cells must be non-empty, and the message
            // names the one-based column that is blank.
            for (int index = 1; index <= headersCollection.Count; index++)
            {
                if (string.IsNullOrEmpty(headerRow[1, index].Value))
                {
                    NotifyHelper.SetMessage(string.Format("Invalid column headers detected. column number : {0}", index), "error");
                    return false;
                }
            }

            // Second pass compares each header with its expected name in column order,
            // case-sensitively, so a header such as "product id" or two swapped columns fail here.
            for (int index = 0; index < headersCollection.Count; index++)
            {
                if (string.Compare(headersCollection.Values.ElementAt(index), worksheet.Range[1, index + 1].Value) != 0)
                {
                    NotifyHelper.SetMessage("Invalid column name detected for - '" + worksheet.Range[1, index + 1].Value + "'   ", "error");
                    return false;
                }
            }

            // Page default search rank must be a non-negative number with at most two decimals and
            // no greater than 500. For example, "12.5" passes, while "12.345", "-1" and "500.01"
            // fail.
            string searchRank = defaultSearchRank.Text;
            decimal searchRankValue;
            if (Decimal.TryParse(searchRank, out searchRankValue))
            {
                if (!System.Text.RegularExpressions.Regex.IsMatch(searchRank, @"^\d+(?:\.\d{0,2})?$") || searchRankValue > 500)
                {
                    NotifyHelper.SetMessage("Invalid search rank.", "error");
                    return false;
                }
            }
            else
            {
                NotifyHelper.SetMessage("Invalid search rank.", "error");
                return false;
            }

            if (defaultStartDate.SelectedIndex == 3 || defaultStartDate.SelectedIndex == 6)
            {
                DateTime startDate;
                DateTime.TryParse(otherStartDate.Text, out startDate);
                DateTime endDate;
                DateTime.TryParse(otherEndDate.Text, out endDate);
                if (startDate > endDate)
                {
                    NotifyHelper.SetMessage("Start date is greater than end date.", "error");
                    return false;
                }
            }

            // Leaves formatting-only cells out of the used range, so styled but empty rows don't
            // become data rows.
            worksheet.UsedRangeIncludesFormatting = false;
            var rows = GetRowCollectionWithoutHeaderRow(workbook);
            if (rows.Length == 0)
            {
                NotifyHelper.SetMessage("Provided source file has no data.", "error");
                return false;
            }
            else
            {
                // Loops over one-based sheet rows from 2, the first data row, up to the sheet's
                // row count, and runs every check on each row so that one row can report several
                // problems.
                for (int rowIndex = 2; rowIndex <= worksheet.Rows.Count(); rowIndex++)
                {
                    // A new builder for each row, so messages never leak from one row into the
                    // next; each row's messages are joined into one string.
                    StringBuilder errorStringBuilder = new StringBuilder();
                    ValidateMandatoryFields(worksheet, rowIndex, headersCollection.Keys.ElementAt(0), headersCollection.Keys.ElementAt(1), errorStringBuilder);
                    ValidateFeaturedStatus(worksheet, rowIndex, headersCollection.Keys.ElementAt(2), errorStringBuilder);
                    ValidateSearchRank(worksheet, rowIndex, headersCollection.Keys.ElementAt(3), errorStringBuilder);
                    ValidateStartDateField(worksheet, rowIndex, headersCollection.Keys.ElementAt(4), errorStringBuilder);
                    ValidateEndDateField(worksheet, rowIndex, headersCollection.Keys.ElementAt(5), errorStringBuilder);
                    ValidateEndStartDateRange(worksheet, rowIndex, headersCollection.Keys.ElementAt(4), headersCollection.Keys.ElementAt(5), errorStringBuilder);
                    ValidateOverlapDatesInDb(worksheet, rowIndex, headersCollection.Keys.ElementAt(4), headersCollection.Keys.ElementAt(5), headersCollection.Keys.ElementAt(1), VendorId, headersCollection.Keys.ElementAt(0), errorStringBuilder);

                    if (errorStringBuilder.Length > 0)
                    {
                        isValid = false;
                        headerColumnCheck.Add(rowIndex, errorStringBuilder.ToString());
                    }
                }

                summaryGrid.DataSource = headerColumnCheck.Select(p => new { RowNumber = p.Key, ErrorMessage = p.Value });
                summaryGrid.DataBind();
                return isValid;
            }
        }

        /// <summary>
        /// Resolves the row's start and end dates, falling back to the page defaults when a cell is
        /// empty or doesn't parse because TryParse then leaves DateTime.MinValue. It also reads the
        /// product id, which stays 0 when it doesn't parse, and the catalog number.
        /// </summary>
        private void ValidateOverlapDatesInDb(IWorksheet worksheet, int rowIndex, int startDateColumnIndex, int endDateColumnIndex, int catalogIndex, int vendorId, int productIdIndex, StringBuilder errorStringBuilder)
        {
            DateTime startDate = DateTime.Now.Date;
            string startDateString = worksheet.Range[rowIndex, startDateColumnIndex].Value;
            DateTime.TryParse(startDateString, out startDate);

            DateTime endDate = DateTime.Now.Date;
            string endDateString = worksheet.Range[rowIndex, endDateColumnIndex].Value;
            DateTime.TryParse(endDateString, out endDate);

            if (startDate == DateTime.MinValue)
            {
                startDate = GetStartDate();
            }

            if (endDate == DateTime.MinValue)
            {
                endDate = GetEndDate();
            }

            int productId = 0;
            int.TryParse(worksheet.Range[rowIndex, productIdIndex].Value, out productId);

            string catalogNumber = worksheet.Range[rowIndex, catalogIndex].Value;
        }

        /// <summary>
        /// Count that the service returns for this catalog number under the current vendor;
        /// ValidateMandatoryFields treats 0 as not found.
        /// </summary>
        private int ValidateCatalogNumberWithDB(string catalogNumber)
        {
            return _productBulkUpdateService.CheckCatalogNumberWithVendor(VendorId, catalogNumber);
        }

        /// <summary>
        /// Count of products matching this id for the current vendor; 0 is reported as an invalid
        /// product id.
        /// </summary>
        private int ValidateProductIdWithDb(string productId)
        {
            return _productService.GetProductsCountByVendorId(productId, VendorId);
        }

        /// <summary>
        /// Each date is taken from its cell, or from the page default when the cell is empty or
        /// unparseable. Only dates actually written in the row are checked against today. Row and
        /// default dates are then compared so that the start does not come after the end.
        /// </summary>
        private void ValidateEndStartDateRange(IWorksheet worksheet, int rowIndex, int startDateIndex, int endDateIndex, StringBuilder errorStringBuilder)
        {
            // The DateTime.Now.Date initial value is always overwritten, because TryParse sets
            // DateTime.MinValue when it fails; that MinValue is what triggers the default below.
            DateTime startDate = DateTime.Now.Date;
            string startDateString = worksheet.Range[rowIndex, startDateIndex].Value;
            DateTime.TryParse(startDateString, out startDate);

            DateTime endDate = DateTime.Now.Date;
            string endDateString = worksheet.Range[rowIndex, endDateIndex].Value;
            DateTime.TryParse(endDateString, out endDate);

            if (startDate == DateTime.MinValue)
            {
                startDate = GetStartDate();
            }

            if (endDate == DateTime.MinValue)
            {
                endDate = GetEndDate();
            }

            if (!string.IsNullOrEmpty(worksheet.Range[rowIndex, startDateIndex].Value))
            {
                if (startDate < DateTime.Now.Date)
                {
                    errorStringBuilder.Append("Start Date : Old date is added.");
                }
            }

            if (!string.IsNullOrEmpty(worksheet.Range[rowIndex, endDateIndex].Value))
            {
                if (endDate < DateTime.Now.Date)
                {
                    errorStringBuilder.Append("End date is less than current date.");
                }
            }

            if (!string.IsNullOrEmpty(worksheet.Range[rowIndex, endDateIndex].Value) && !string.IsNullOrEmpty(worksheet.Range[rowIndex, startDateIndex].Value))
            {
                if (startDate > endDate)
                {
                    errorStringBuilder.Append("Start date is greater than end date.");
                }
            }
            else if (string.IsNullOrEmpty(worksheet.Range[rowIndex, endDateIndex].Value) && !string.IsNullOrEmpty(worksheet.Range[rowIndex, startDateIndex].Value))
            {
                if (startDate > endDate)
                {
                    errorStringBuilder.Append("Start date is greater than end date.");
                }
            }
            else if (!string.IsNullOrEmpty(worksheet.Range[rowIndex, endDateIndex].Value) && string.IsNullOrEmpty(worksheet.Range[rowIndex, startDateIndex].Value))
            {
                if (endDate < startDate)
                {
                    errorStringBuilder.Append("Start date is greater than end date.");
                }
            }
        }

        /// <summary>
        /// Casts the start-date dropdown's selected position, not the option's value, to the enum,
        /// so it matches the list only while positions and enum numbers coincide. SelectDate parses
        /// the free-text start date, and DateTime.Parse throws if that text is not a date.
        /// </summary>
        private DateTime GetStartDate()
        {
            DateTime startDate = DateTime.Now;
            var startDateType = (SponsoredProductStartDate)defaultStartDate.SelectedIndex;
            if (startDateType == SponsoredProductStartDate.SelectDate)
            {
                startDate = DateTime.Parse(otherStartDate.Text);
            }
            else
            {
                startDate = GetDefaultStartDate(startDateType);
            }
            return startDate;
        }

        /// <summary>
        /// Works out the default start first so that period choices count from it. For example,
        /// Tomorrow with QUARTERLY gives tomorrow plus three months. SelectDate parses the
        /// free-text end date instead.
        /// </summary>
        private DateTime GetEndDate()
        {
            DateTime startDate = GetStartDate();
            DateTime endDate = DateTime.Now;
            var endDateType = (SponsoredProductEndDate)defaultEndDate.SelectedIndex;
            if (endDateType == SponsoredProductEndDate.SelectDate)
            {
                endDate = DateTime.Parse(otherEndDate.Text);
            }
            else
            {
                endDate = GetDefaultEndDate(endDateType, startDate);
            }
            return endDate;
        }

        /// <summary>
        /// At least one of product id or catalog number is required; every value that is present is
        /// looked up for this vendor, so a row can get both "invalid" messages. The catalog cell is
        /// read from the column right after the product-id column.
        /// </summary>
        private void ValidateMandatoryFields(IWorksheet worksheet, int rowIndex, int arrIndex, int catalogColumn, StringBuilder errorStringBuilder)
        {
            string productId = worksheet.Range[rowIndex, arrIndex].Value;
            string catalogNumber = worksheet.Range[rowIndex, arrIndex + 1].Value;

            int validateCatalogNumber = -1;
            int validateProductId = -1;

            if (string.IsNullOrEmpty(catalogNumber) && string.IsNullOrEmpty(productId))
            {
                errorStringBuilder.Append("Product id or Catalog number required.");
            }
            else
            {
                if (!string.IsNullOrEmpty(catalogNumber))
                {
                    validateCatalogNumber = ValidateCatalogNumberWithDB(catalogNumber);
                    if (validateCatalogNumber == 0)
                    {
                        errorStringBuilder.Append("Invalid catalog number.");
                    }
                }
                if (!string.IsNullOrEmpty(productId))
                {
                    validateProductId = ValidateProductIdWithDb(productId);
                    if (validateProductId == 0)
                    {
                        errorStringBuilder.Append("Invalid product id.");
                    }
                }
            }
        }

        /// <summary>
        /// An empty start date is accepted here because the page default fills it later; only text
        /// that DateTime.TryParse rejects is reported.
        /// </summary>
        private void ValidateStartDateField(IWorksheet worksheet, int rowIndex, int arrIndex, StringBuilder errorStringBuilder)
        {
            DateTime startDate = DateTime.Now;
            string startDateValue = worksheet.Range[rowIndex, arrIndex].Value;
            if (!string.IsNullOrEmpty(startDateValue))
            {
                if (!DateTime.TryParse(startDateValue, out startDate))
                {
                    errorStringBuilder.Append("The start date is not in the correct format.");
                }
            }
        }

        /// <summary>
        /// Same rule as the start date: empty is allowed, and only unparseable text is an error.
        /// </summary>
        private void ValidateEndDateField(IWorksheet worksheet, int rowIndex, int arrIndex, StringBuilder errorStringBuilder)
        {
            string endDateValue = worksheet.Range[rowIndex, arrIndex].Value;
            if (!string.IsNullOrEmpty(endDateValue))
            {
                DateTime endDate;
                if (!DateTime.TryParse(endDateValue, out endDate))
                {
                    errorStringBuilder.Append("The end date is not in the correct format");
                }
            }
        }

        /// <summary>
        /// An empty status is allowed and later takes the page default. A non-empty value must be
        /// an integer, and only 3 and 4 are accepted.
        /// </summary>
        private void ValidateFeaturedStatus(IWorksheet worksheet, int rowIndex, int arrIndex, StringBuilder errorStringBuilder)
        {
            string featuredStatusValue = worksheet.Range[rowIndex, arrIndex].Value;
            if (!string.IsNullOrEmpty(featuredStatusValue))
            {
                int featuredStatus;
                if (!int.TryParse(featuredStatusValue, out featuredStatus))
                {
                    errorStringBuilder.Append("featured status is not in the correct format.");
                }
                else
                {
                    if (featuredStatus != 4 && featuredStatus != 3)
                    {
                        errorStringBuilder.Append("Incorrect featured status.");
                    }
                }
            }
        }

        /// <summary>
        /// An empty cell is checked against the page default instead, which ValidateFields has
        /// already accepted, so in practice only non-empty cells can fail. The rule is the page
        /// default's rule: non-negative, at most two decimals, and no more than 500.
        /// </summary>
        private void ValidateSearchRank(IWorksheet worksheet, int rowIndex, int arrIndex, StringBuilder errorStringBuilder)
        {
            string searchRankValue = worksheet.Range[rowIndex, arrIndex].Value;
            if (string.IsNullOrEmpty(searchRankValue))
            {
                searchRankValue = defaultSearchRank.Text;
            }

            decimal decimalValue;
            if (Decimal.TryParse(searchRankValue, out decimalValue))
            {
                if (!System.Text.RegularExpressions.Regex.IsMatch(searchRankValue, @"^\d+(?:\.\d{0,2})?$") || decimalValue > 500)
                {
                    errorStringBuilder.Append("The search rank value is invalid. ");
                }
            }
            else
            {
                errorStringBuilder.Append("search rank is not in the correct format. ");
            }
        }

        /// <summary>
        /// Runs the chosen update on the records staged under the hidden-field file name, then
        /// swaps the confirm group for the post-save group and shows each product's processing
        /// status.
        /// </summary>
        protected void confirmToProduction_Click(object sender, EventArgs e)
        {
            UpdateProductInformation(hdnSourceFileName.Value);
            DisableSaveElements();
            EnableSaveSucessElements();
            DisplayFinalSummary(hdnSourceFileName.Value);
        }

        /// <summary>
        /// Reads the records staged under the current file name again and turns them into a
        /// downloadable workbook.
        /// </summary>
        protected void downloadExcel_Click(object sender, EventArgs e)
        {
            var collection = _productBulkUpdateService.GetSponsoredProductListForFile(hdnSourceFileName.Value);
            CreateExcelFile(collection);
        }

        private void CreateExcelFile(SponsoredProductCollection collection)
        {
            // Takes the text before the first dot as the base name. Generated upload names contain
            // a single dot, so this is the name without its extension.
            string sfileName = hdnSourceFileName.Value.Split('.')[0];
            var filePath = _productBulkUpdateService.CreateProductExcel(collection, ExcelFormat.Xlsx, sfileName);
            string downloadFileName = Path.GetFileName(filePath);
            DownLoadProductExcelFile(filePath, downloadFileName);
        }

        /// <summary>
        /// Streams the file as an attachment under the given name in quotes. Response.End stops the
        /// request, so nothing after this call runs. When the path or the name is empty, nothing is
        /// sent.
        /// </summary>
        private void DownLoadProductExcelFile(string filePath, string fileName)
        {
            if (!string.IsNullOrEmpty(filePath) && !string.IsNullOrEmpty(fileName))
            {
                Response.ContentType = "application/octet-stream";
                Response.AppendHeader("Content-Disposition", "attachment; filename=\"" + fileName + "\"");
                Response.WriteFile(filePath);
                Response.End();
            }
        }

        /// <summary>
        /// Clears the grid, hides the confirm controls and removes every staged record for this
        /// file name; the saved upload file is left on disk.
        /// </summary>
        protected void rejectToProduction_Click(object sender, EventArgs e)
        {
            ClearDetailSummery();
            DisableSaveElements();
            _productBulkUpdateService.RemoveRecordsSpecificToFileName(hdnSourceFileName.Value);
        }

        private void ClearDetailSummery()
        {
            summaryGrid.DataSource = null;
            summaryGrid.DataBind();
        }
    }
}
