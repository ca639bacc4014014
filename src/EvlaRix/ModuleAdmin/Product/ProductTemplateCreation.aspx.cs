/*
 * Builds and checks the Excel templates used for bulk product upload in the admin area. An upload
 * click opens the posted .xls or .xlsx file with Syncfusion XlsIO and requires every mandatory
 * header in row 1. It then validates each data row, from row 2 down to the first blank Item Type
 * cell. If the sheet passes, it fills four hidden fields with the specification, search group,
 * action and price columns that fit the sheet. Page_Load keeps the posted file in session, so a
 * later download click either shades the stored sheet's cells and returns it, or builds a blank
 * template from the product headers plus the chosen optional columns.
 */
namespace EvlaRix.ModuleAdmin.Product
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using System.Web;
    using System.Web.UI.WebControls;
    using System.IO;
    using Configuration = VerticalPlatform.Admin.Web.Configuration.Configuration;

    using VerticalPlatform.Admin.Web.UI;
    using VerticalPlatform.Core;
    using VerticalPlatform.Core.Data.Collections;
    using VerticalPlatform.Core.Data.CompositeEntities;
    using VerticalPlatform.Core.Data.Entities;
    using VerticalPlatform.Core.Services;
    using EvlaRix.Helpers;

    using Syncfusion.XlsIO;
    using Action = VerticalPlatform.Core.Data.Entities.Action;

    public partial class ProductTemplateCreation : PageBase
    {
        #region Variables

        /// <summary>
        /// Each service is created when the page instance is constructed, so every request gets its
        /// own set; _productService supplies product, vendor and specification lookups as well as
        /// the header-writing calls used when templates are built.
        /// </summary>
        private ProductService _productService = ServiceFactory.CreateService<ProductService>();

        private CategoryService _categoryService = ServiceFactory.CreateService<CategoryService>();

        /// <summary>
        /// _leadService is used for action lookups only: enabled action content per category in
        /// ReadUploadedExcelFileMetaData and ColorWorksheet, and single actions by id in
        /// WriteActionHeaders.
        /// </summary>
        private LeadService _leadService = ServiceFactory.CreateService<LeadService>();

        /// <summary>
        /// Supplies the search groups tied to a list of category ids, both when hidden fields are
        /// filled and when cells are shaded.
        /// </summary>
        private SearchCategoryService _searchCategoryService = ServiceFactory.CreateService<SearchCategoryService>();

        /// <summary>
        /// Built once per application domain from ProductUploadTemplateMandatoryFields: the
        /// comma-separated setting is lowercased and split on ',', so any header compared with it
        /// must be lowercased first, as ManipulateMissingFields does. Its count is the number of
        /// mandatory headers a sheet must carry.
        /// </summary>
        private static readonly List<string> ExcelMandatoryHeaderFieldNames = GetExcelMandatoryHeaderFieldNames();

        /// <summary>
        /// Maps a 1-based column index to the lowercased row-1 header;
        /// ReadUploadedExcelFileMetaData fills it with Dictionary.Add, which would throw if the
        /// same page instance read a second workbook.
        /// </summary>
        private Dictionary<int, string> _allHeadersInExcel = new Dictionary<int, string>();

        /// <summary>
        /// Backing store for errorList; either accessor creates it on first use, so it is never
        /// read while null.
        /// </summary>
        private StringBuilder stringBuilderErrorList;

        /// <summary>
        /// 1-based column of the Category Id header as found by ReadUploadedExcelFileMetaData; the
        /// default 0 means the header was not seen.
        /// </summary>
        public int CategoryIdColumnIndex
        {
            get;
            set;
        }

        /// <summary>
        /// Index of the first row whose Item Type cell is blank, so data rows run from 2 to
        /// LastRowWithDataIndex - 1; a sheet with data in rows 2 to 4 ends with 5.
        /// </summary>
        public int LastRowWithDataIndex
        {
            get;
            set;
        }

        /// <summary>
        /// 1-based column of the Item Type header; while it stays 0, ReadUploadedExcelFileMetaData
        /// does not search for the last data row.
        /// </summary>
        public int ItemTypeColumnIndex
        {
            get;
            set;
        }

        /// <summary>
        /// Kept in session because the upload and the later download arrive on separate postbacks
        /// handled by different page instances. Page_Load stores the file, and upload errors or the
        /// reset button clear it, which makes the next download produce a blank template.
        /// </summary>
        public HttpPostedFile PostedFile
        {
            get
            {
                if (Session["postedFile"] != null)
                {
                    return (HttpPostedFile)Session["postedFile"];
                }
                else
                {
                    return null;
                }
            }

            set
            {
                Session["postedFile"] = value;
            }
        }

        private string FileSaveDirectoryPath
        {
            // Ends with a directory separator so CreateProductUploadTemplate can append a file
            // name by plain string concatenation.
            get { return Path.Combine(Server.MapPath("~"), "ModuleAdmin", "Product", "ProductTemplateExcels") + Path.DirectorySeparatorChar; }
        }

        /// <summary>
        /// Assignment appends instead of replacing: the first value is stored as is and each later
        /// one is joined with an HTML line break, so assigning "a" and then "b" leaves
        /// "a&lt;br/&gt;b". The validators rely on this to queue one message per bad row and then
        /// throw the whole text.
        /// </summary>
        private string errorList
        {
            get
            {
                if (this.stringBuilderErrorList == null)
                {
                    this.stringBuilderErrorList = new StringBuilder();
                }

                return this.stringBuilderErrorList.ToString();
            }

            set
            {
                if (this.stringBuilderErrorList == null)
                {
                    this.stringBuilderErrorList = new StringBuilder();
                }

                // An empty builder means no message has been queued yet, which decides whether a
                // separator is needed before the new text.
                if (string.IsNullOrEmpty(this.stringBuilderErrorList.ToString()))
                {
                    this.stringBuilderErrorList.Append(value);
                }
                else
                {
                    this.stringBuilderErrorList.Append("<br/>" + value);
                }
            }
        }

        protected override AdminSubsystem Subsystem
        {
            get
            {
                return AdminSubsystem.ProductAdmin;
            }
        }

        protected override AdminOperation Operation
        {
            get
            {
                return AdminOperation.Edit;
            }
        }

        /// <summary>
        /// Gets the Excel mandatory header field names.
        /// </summary>
        /// <returns></returns>
        private static List<string> GetExcelMandatoryHeaderFieldNames()
        {
            // The setting is split on ',' only and spaces around entries are kept, so it must list
            // names without surrounding spaces for header matches to succeed.
            return ProductService.ProductUploadTemplateMandatoryFields.ToLowerInvariant().Split(',').ToList();
        }

        #endregion

        #region Events

        /// <summary>
        /// Method to perform file upload.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">EventArgs instance containing the event data.</param>
        protected void btnUploadFile_Click(object sender, EventArgs e)
        {
            // Runs on the upload button. It checks the extension and opens the posted stream as a
            // workbook, then clears hidden fields left from an earlier upload. Next it validates
            // the sheet without shading it and, when the headers are complete, reads the sheet's
            // metadata into the hidden fields. Each expected failure is logged and shown as an
            // error message instead of propagating.
            ExcelEngine aExcelEngineTemplateCreate = new ExcelEngine();
            IWorkbook workbook = null;

            //// flag to toggle between populate column headings in the template Excel (based on the product upload selection), and validate the uploaded Excel template   
            bool manipulateMissingFields = false;

            //// flag to denote whether the uploaded Excel template was in xlsx file format
            bool isFileXlsxFormat = false;

            try
            {
                // Lets the engine be disposed in the finally block without raising an error for a
                // workbook that is opened here but never saved.
                aExcelEngineTemplateCreate.ThrowNotSavedOnDestroy = false;
                IApplication application = aExcelEngineTemplateCreate.Excel;

                string fileExtention;

                // Check whether uploaded file is of the type of XLSX or XLS.
                bool isValidFileFormat = CheckforFileType(out fileExtention);
                // The extension comes back lowercased from CheckforFileType, so 'Parts.XLSX'
                // yields 'xlsx' and sets the xlsx flag even before the validity test.
                if (fileExtention == "xlsx")
                {
                    isFileXlsxFormat = true;
                }

                if (!isValidFileFormat)
                {
                    NotifyHelper.SetMessage("Invalid file type", "error");
                    return;
                }

                // Ensures the save folder exists up front; this step only reports its failures and
                // does not throw, so the upload still proceeds.
                VerifyTemplateUploadDirectory(this.FileSaveDirectoryPath);

                //// provide xlsx file format support 
                if (isFileXlsxFormat)
                {
                    // xlsx files are opened with automatic type detection and then marked as Excel
                    // 2007 format; .xls files use the default open.
                    workbook = application.Workbooks.Open(this.fuLoadPreExcel.PostedFile.InputStream, ExcelOpenType.Automatic);
                    workbook.Version = ExcelVersion.Excel2007;
                }
                else
                {
                    workbook = application.Workbooks.Open(this.fuLoadPreExcel.PostedFile.InputStream);
                }

                //// resets web controls that may be populated from an earlier uploaded Excel template (for the product upload selections)
                this.ResetControls();

                //// whether headers are to be re-populated onto the workbook    
                manipulateMissingFields = this.ManipulateMissingFields(workbook, false);
                // With isFileDownload false, ManipulateMissingFields returns false only when
                // mandatory headers are missing, after queuing a message. Its other outcomes are
                // true or a thrown exception, so metadata is read only from sheets that passed
                // every row check. ResetControls has just emptied the hidden fields, so the
                // optional-header step inside that call writes no columns on this path.
                if (manipulateMissingFields)
                {
                    //// read metadata from the columns of the uploaded template 
                    this.ReadUploadedExcelFileMetaData(workbook);
                }
            }
            catch (NotImplementedException exception)
            {
                // NotImplementedException is treated as unreadable workbook content and shown with
                // a fixed message instead of its own text.
                NotifyHelper.SetMessage("Invalid content exists.", "error");
                Log.Error(exception);
            }
            catch (VerticalPlatformException exception)
            {
                // Validation failures from the row checks arrive here; their message is the
                // accumulated errorList text, with one '<br/>'-separated entry per bad row.
                Log.Error(exception);
                NotifyHelper.SetMessage(exception.Message.ToString(), "error");
            }
            catch (ExcelWorkbookNotSavedException exception)
            {
                Log.Error(exception);
                NotifyHelper.SetMessage(exception.Message.ToString(), "error");
            }
            catch (OutOfMemoryException exception)
            {
                Log.Error(exception);
                NotifyHelper.SetMessage(exception.Message.ToString(), "error");
            }
            catch (NotSupportedException exception)
            {
                Log.Error(exception);
                NotifyHelper.SetMessage(exception.Message.ToString(), "error");
            }
            catch (NullReferenceException exception)
            {
                Log.Error(exception);
                NotifyHelper.SetMessage(exception.Message.ToString(), "error");
            }
            catch (InvalidDataException exception)
            {
                Log.Error(exception);
                NotifyHelper.SetMessage(exception.Message.ToString(), "error");
            }
            catch (ArgumentException exception)
            {
                // A mandatory header that appears twice in row 1 fails Dictionary.Add in
                // ManipulateMissingFields and lands here.
                Log.Error(exception);
                NotifyHelper.SetMessage(exception.Message.ToString(), "error");
            }
            finally
            {
                // Any queued error clears the stored file, so a following download click builds a
                // blank template and does not reuse a rejected sheet.
                if (this.errorList.Length > 0)
                {
                    this.PostedFile = null;
                }

                if (workbook != null)
                {
                    // Close and Dispose run on every path, including the early return for a bad
                    // extension, where the workbook is still null.
                    workbook.Close();
                }

                if (aExcelEngineTemplateCreate != null)
                {
                    aExcelEngineTemplateCreate.Dispose();
                }
            }
        }

        /// <summary>
        /// Manipulates the missing fields.
        /// </summary>
        /// <param name="workbook">The workbook.</param>
        /// <param name="isFileDownload"></param>
        /// <returns></returns>
        private bool ManipulateMissingFields(IWorkbook workbook, bool isFileDownload = true)
        {
            // Used by both upload (isFileDownload false: validate only) and download (default
            // true: validate, then shade). It collects row-1 headers up to the first blank and
            // confirms every mandatory header is present. It then finds the data rows through the
            // Item Type column, runs the per-column validators in a fixed order and, on download,
            // shades the sheet.
            int lastRowWithDataIndex = 0;

            // Only the first worksheet is examined; any other sheets in the workbook are ignored.
            IWorksheet sheet = workbook.Worksheets[0];

            // define range of mandatory columns
            int columIndex = 1;
            // Counts matched mandatory headers. A mandatory header repeated in row 1 is counted
            // twice, and its second Add into allColumnHeadersInExcel throws ArgumentException.
            int sheetMandatoryFieldCount = 0;

            // Holds mandatory headers only, keyed case-insensitively, so the mixed-case lookups
            // below such as "Item Type" find the lowercased keys stored in the loop.
            Dictionary<string, int> allColumnHeadersInExcel = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            List<string> invalidColumnNames = new List<string>();
            List<string> sheetmandatoryFields = new List<string>();

            List<string> sheetAllFieldHeaders = new List<string>();

            //// Checking for sheet not containing mandatory fields.
            if (string.IsNullOrEmpty(sheet.Range[1, 1].Value))
            {
                // A blank A1 is treated as a sheet with no headers, and the stored file is dropped
                // so it is not reused for download.
                this.PostedFile = null;
                throw new VerticalPlatformException("Mandatory Field(s) missing from the excel");
            }

            //// while loop to gather sheet headers until hitting a blank cell value 
            while (!string.IsNullOrEmpty(sheet.Range[1, columIndex].Value.Trim()))
            {
                // Headers are trimmed and lowercased, so matching against the lowercase mandatory
                // list and the lowercase prefixes ignores case and surrounding spaces.
                string currrentLowerCaseCellValue = sheet.Range[1, columIndex].Value.Trim().ToLowerInvariant();

                //// this sheetAllFieldHeaders contains all non-blank header rows from the uploaded excel template
                sheetAllFieldHeaders.Add(currrentLowerCaseCellValue);

                //// compare the columns in the excel sheet fetched with the mandatory fields
                IEnumerable<string> mandatoryFieldMatch = ExcelMandatoryHeaderFieldNames.Where(items => items == currrentLowerCaseCellValue);

                ////// check if mandatory field is matched with the ones fetched from sheet
                if (mandatoryFieldMatch.Count() != 0)
                {
                    sheetMandatoryFieldCount++;
                    sheetmandatoryFields.Add(currrentLowerCaseCellValue);
                }

                if (ExcelMandatoryHeaderFieldNames.Any(x => currrentLowerCaseCellValue == x))
                {
                    allColumnHeadersInExcel.Add(currrentLowerCaseCellValue, columIndex);
                }

                // When the loop exits, columIndex is the first blank header column, which is where
                // UpdateExcelWithSeletedOptionalFields appends new headers.
                columIndex++;
            }

            //// check if all mandatory fields are present ; and if not then show error and return
            if (sheetMandatoryFieldCount != ExcelMandatoryHeaderFieldNames.Count())
            {
                //// fetch invalid mandatory columns that are not present in the sheet
                invalidColumnNames.AddRange(ExcelMandatoryHeaderFieldNames.Where(str => !sheetmandatoryFields.Contains(str)));

                // Example: with mandatory names a, b and c and a sheet holding only a and c, the
                // count is 2 against 3 and the message lists 'b'. The method then returns false
                // without throwing, so the upload skips reading metadata.
                this.errorList = string.Format(CultureInfo.InvariantCulture, "Mandatory Field(s) missing from the excel are : {0}", string.Join(",", invalidColumnNames.ToArray()));

                NotifyHelper.SetMessage(this.errorList.ToString(), "error");
                return false;
            }

            //// check if item type column in row 2 is empty ; and if so then reset the posted file and throw
            else
            {
                // Row 2 of the Item Type column must hold a value; otherwise the sheet has no data
                // rows and is rejected.
                if (string.IsNullOrEmpty(sheet.Range[2, allColumnHeadersInExcel["Item Type"]].Value))
                {
                    this.PostedFile = null;
                    throw new VerticalPlatformException("Excel sheet is incomplete. Please fill incomplete product data fields");
                }

                // Starts at the non-blank header row and stops at the first blank Item Type cell;
                // with headers in row 1 and data in rows 2 to 4, the result is 5.
                lastRowWithDataIndex = 1;
                while (!string.IsNullOrEmpty(sheet.Range[lastRowWithDataIndex, allColumnHeadersInExcel["Item Type"]].Value.Trim()))
                {
                    lastRowWithDataIndex++;
                }

                // Each mandatory column becomes a range from row 2 to the last data row, keyed by
                // header. The validators index these ranges from 0, which is why their messages
                // report index + 2 as the sheet row.
                Dictionary<string, IRange> excelColumnDataValues = allColumnHeadersInExcel.ToDictionary(x => x.Key, x => sheet.Range[2, x.Value, lastRowWithDataIndex - 1, x.Value], StringComparer.OrdinalIgnoreCase);

                // Category cells are checked first, so a bad category throws before the
                // column-name and value checks run.
                int[] categoryIds = this.ConvertToCategoryIntArray(excelColumnDataValues["Category Id"], excelColumnDataValues["Item Type"]);

                // validate extra columns existence
                this.ValidateExtraInvalidFields(sheetAllFieldHeaders, ExcelMandatoryHeaderFieldNames);

                // update the excel sheet if any optional fields are selected
                this.UpdateExcelWithSeletedOptionalFields(sheet, ref columIndex);

                // The validators run in this order and each one throws once errorList is
                // non-empty, so the first validator that finds a bad row stops the rest and its
                // messages are the ones shown.
                this.ValidateCompressionProductVendors(excelColumnDataValues["Vendor Id"], excelColumnDataValues["Parent Product Name"]);
                this.ValidateCompressionGroups(excelColumnDataValues["Compression Group"], excelColumnDataValues["Parent Product Name"]);
                this.ValidateVendors(excelColumnDataValues["Vendor Id"], excelColumnDataValues["Vendor Name"], excelColumnDataValues["Item Type"]);
                this.ValidateProductIds(excelColumnDataValues["Product Id"], excelColumnDataValues["Item Type"]);
                // Boolean columns accept blank cells or text that bool.TryParse reads, meaning
                // 'true' or 'false' in any case.
                this.ValidateBooleanFieldData(excelColumnDataValues["Enabled"], "Enabled");
                this.ValidateBooleanFieldData(excelColumnDataValues["Has Image"], "Has Image");
                this.ValidateBooleanFieldData(excelColumnDataValues["Hidden"], "Hidden");
                this.ValidateBooleanFieldData(excelColumnDataValues["Show in Matrix"], "Show in Matrix");
                this.ValidateBooleanFieldData(excelColumnDataValues["Show Detail Page"], "Show Detail Page");
                this.ValidateBooleanFieldData(excelColumnDataValues["Ignore in Rapid"], "Ignore in Rapid");

                this.ValidateUrlFieldData(excelColumnDataValues["Url"], "Url");
                this.ValidateDateFieldData(excelColumnDataValues["Start Date"], "Start Date");
                this.ValidateDateFieldData(excelColumnDataValues["End Date"], "End Date");

                this.ValidateIntegerFieldData(excelColumnDataValues["Search Rank"], "Search Rank");

                // Parent Product Id cells may carry a 'RowId:' marker, which is stripped before
                // the integer check, so 'RowId:12' passes.
                this.ValidateIntegerFieldData(excelColumnDataValues["Parent Product Id"], "Parent Product Id", true, "RowId:");
                this.ValidateItemStatusData(excelColumnDataValues["Rank"], "Rank");
                this.ValidateItemStatusData(excelColumnDataValues["New Product Rank"], "New Product Rank");
                this.ValidateItemStatusSearchRankData(excelColumnDataValues["New Search Rank"], "New Search Rank");
                this.ValidateItemTypeData(excelColumnDataValues["Item Type"], "Item Type");

                if (isFileDownload)
                {
                    //// make category id as text format
                    this.ConvertToTextFormat(excelColumnDataValues["Category Id"]);
                    // Download path only. Category Id is switched to text format before shading.
                    // ColorWorksheet rebuilds its header map from row 1 up to columIndex - 1,
                    // which includes any optional headers just appended.
                    return this.ColorWorksheet(workbook, sheet, columIndex, allColumnHeadersInExcel["Category Id"], ExcelMandatoryHeaderFieldNames.ToArray(), lastRowWithDataIndex, allColumnHeadersInExcel["Item Type"]);
                }
                else
                {
                    // The upload path reaches this point only when every validator passed.
                    return true;
                }
            }
        }

        /// <summary>
        /// Validates the new search rank.
        /// </summary>
        /// <param name="cellRange">The cell range.</param>
        /// <param name="fieldHeaderName">Name of the field header.</param>
        private void ValidateItemStatusSearchRankData(IRange cellRange, string fieldHeaderName)
        {
            // Accepts blank cells, the exact word 'Customized' (case-sensitive here) or text that
            // int.TryParse reads; 'customized' in another case is reported.
            int searchRankValue;
            for (int index = 0; index < cellRange.Rows.Count(); index++)
            {
                if (!string.IsNullOrWhiteSpace(cellRange.Cells[index].Value.Trim()) && (cellRange.Cells[index].Value.Trim() != "Customized"))
                {
                    if (!int.TryParse(cellRange.Cells[index].Value.Trim(), out searchRankValue))
                    {
                        // Range index 0 is sheet row 2, so the message reports index + 2.
                        this.errorList = string.Format(CultureInfo.CurrentCulture, "Row:{0} {1} format is invalid", index + 2, fieldHeaderName);
                    }
                }
            }

            // The check covers the whole shared list, so messages queued by an earlier step also
            // trigger this throw.
            if (!string.IsNullOrEmpty(this.errorList))
            {
                throw new VerticalPlatformException(this.errorList);
            }
        }

        /// <summary>
        /// Converts to text format.
        /// </summary>
        /// <param name="cellRange">The cell range.</param>
        private void ConvertToTextFormat(IRange cellRange)
        {
            try
            {
                if (cellRange != null)
                {
                    // '@' is Excel's text number format, so the category cells stay text and are
                    // not converted to numbers.
                    cellRange.NumberFormat = "@";
                }
            }
            catch (Exception exception)
            {
                // Formatting failures are logged and swallowed, so shading still proceeds.
                Log.Error(exception);
            }
        }

        /// <summary>
        /// Validates the extra fields.
        /// </summary>
        /// <param name="sheetAllFieldHeaders">The sheet all field headers.</param>
        /// <param name="mandatoryFields">The mandatory fields.</param>
        private void ValidateExtraInvalidFields(List<string> sheetAllFieldHeaders, List<string> mandatoryFields)
        {
            if (sheetAllFieldHeaders != null)
            {
                List<string> invalidColumns = new List<string>();
                // Headers beyond the mandatory ones pass only when they start with one of the
                // lowercase prefixes. The headers arrive already lowercased from
                // ManipulateMissingFields, so 'price:usd' passes and 'notes' is reported.
                List<string> validPrefixes = GetHeaderPrefixCollection();

                //// selects field header names that not in the predefined fields as well as not containing the currency or other valid prefixes
                invalidColumns = sheetAllFieldHeaders.Except(mandatoryFields).Where(x => !validPrefixes.Any(y => x.StartsWith(y))).ToList();
                if (invalidColumns != null && invalidColumns.Count() > 0)
                {
                    this.errorList = string.Format(CultureInfo.CurrentCulture, "Invalid Column Names Exists are : {0}", string.Join(",", invalidColumns.ToArray()));
                }

                if (!string.IsNullOrEmpty(this.errorList))
                {
                    throw new VerticalPlatformException(this.errorList);
                }
            }
        }

        /// <summary>
        /// Gets the header prefix collection.
        /// </summary>
        /// <returns></returns>
        private List<string> GetHeaderPrefixCollection()
        {
            // Six lowercase prefixes: spec, the product action prefix built from
            // ProductActionHeaderPrefix, the parent and common action prefixes, search group and
            // price. A new header kind must be added here, or ValidateExtraInvalidFields rejects
            // it.
            List<string> validPrefixes = new List<string>() { 
                 "Spec:".ToLowerInvariant(),
                 "Action-".ToLowerInvariant() + this._productService.ProductActionHeaderPrefix.ToLowerInvariant(),
                 ("Action-" + "Parent:").ToLowerInvariant(),
                 "SG:".ToLowerInvariant(),
                 "Price:".ToLowerInvariant(),
                 ("Action-" + "Common:").ToLowerInvariant() };

            return validPrefixes;
        }

        /// <summary>
        /// Removes the header prefixes from the column header.
        /// </summary>
        /// <param name="columnHeader"></param>
        /// <returns></returns>
        private string RemoveHeaderPrefix(string columnHeader)
        {
            string realColumnHeader = columnHeader;
            List<string> validPrefixes = GetHeaderPrefixCollection();

            foreach (var prefix in validPrefixes)
            {
                // string.Replace is ordinal and case-sensitive and removes every occurrence, so
                // 'spec:color' becomes 'color', while 'Spec:Color' comes back unchanged.
                realColumnHeader = realColumnHeader.Replace(prefix, string.Empty);
            }

            return realColumnHeader;
        }

        /// <summary>
        /// Validates the product ids.
        /// </summary>
        /// <param name="productIdRange">The product id range.</param>
        /// <param name="productTypeRange">The product type range.</param>
        private void ValidateProductIds(IRange productIdRange, IRange productTypeRange)
        {
            // Rows whose Item Type contains the text of ProductType.Service, ignoring case, skip
            // this check. Any other non-blank id must parse as an int and resolve through
            // GetProduct, which costs one service call per row.
            int productIdValue = 0;
            Product product = null;
            for (int index = 0; index < productIdRange.Rows.Count(); index++)
            {
                if (!string.IsNullOrWhiteSpace(productIdRange.Cells[index].Value.Trim()) && !productTypeRange.Cells[index].Value.ToLowerInvariant().Trim().Contains(ProductType.Service.ToString().ToLowerInvariant()))
                {
                    if (int.TryParse(productIdRange.Cells[index].Value, out productIdValue))
                    {
                        product = this._productService.GetProduct(productIdValue);
                        if (product == null)
                        {
                            this.errorList = string.Format(CultureInfo.CurrentCulture, "Row:{0} product id not recognized by the system", index + 2);
                        }
                    }
                    else
                    {
                        this.errorList = string.Format(CultureInfo.CurrentCulture, "Row:{0} product id format is invalid", index + 2);
                    }
                }
            }

            if (!string.IsNullOrEmpty(this.errorList))
            {
                throw new VerticalPlatformException(this.errorList);
            }
        }

        /// <summary>
        /// Validates the boolean data.
        /// </summary>
        /// <param name="cellRange">The cell range.</param>
        private void ValidateBooleanFieldData(IRange cellRange, string fieldHeaderName)
        {
            // Applies the same blank-or-boolean rule to whichever column is passed in;
            // fieldHeaderName only names the column in messages.
            bool booleanValue = false;
            for (int index = 0; index < cellRange.Rows.Count(); index++)
            {
                if (!string.IsNullOrWhiteSpace(cellRange.Cells[index].Value.Trim()))
                {
                    if (!bool.TryParse(cellRange.Cells[index].Value, out booleanValue))
                    {
                        this.errorList = string.Format(CultureInfo.CurrentCulture, "Row:{0} {1} format is invalid", index + 2, fieldHeaderName);
                    }
                }
            }

            if (!string.IsNullOrEmpty(this.errorList))
            {
                throw new VerticalPlatformException(this.errorList);
            }
        }

        /// <summary>
        /// Validates the URL field data.
        /// </summary>
        /// <param name="cellRange">The cell range.</param>
        /// <param name="fieldHeaderName">Name of the field header.</param>
        private void ValidateUrlFieldData(IRange cellRange, string fieldHeaderName)
        {
            // Blank cells and 'Customized' in any case are allowed. Anything else must be a
            // well-formed absolute URI, so a relative path such as /products is reported.
            for (int index = 0; index < cellRange.Rows.Count(); index++)
            {
                string urlValue = cellRange.Cells[index].Value.Trim();

                if (!string.IsNullOrWhiteSpace(urlValue) && !string.Equals(urlValue, "Customized", StringComparison.InvariantCultureIgnoreCase))
                {
                    if (!Uri.IsWellFormedUriString(urlValue, UriKind.Absolute))
                    {
                        this.errorList = string.Format(CultureInfo.CurrentCulture, "Row:{0} {1} format is invalid", index + 2, fieldHeaderName);
                    }
                }
            }

            if (!string.IsNullOrEmpty(this.errorList))
            {
                throw new VerticalPlatformException(this.errorList);
            }
        }

        /// <summary>
        /// Checks if cell range is a valid date range
        /// </summary>
        /// <param name="cellRange">The cell range.</param>
        /// <param name="fieldHeaderName">Name of the field header.</param>
        private void ValidateDateFieldData(IRange cellRange, string fieldHeaderName)
        {
            // DateTime.TryParse uses the server's current culture, so which day and month orders
            // pass depends on that culture; 'Customized' (exact case) is allowed.
            DateTime dateValue;
            for (int index = 0; index < cellRange.Rows.Count(); index++)
            {
                if (!string.IsNullOrWhiteSpace(cellRange.Cells[index].Value.Trim()))
                {
                    if (cellRange.Cells[index].Value.Trim() != "Customized")
                    {
                        if (!DateTime.TryParse(cellRange.Cells[index].Value.Trim(), out dateValue))
                        {
                            this.errorList = string.Format(CultureInfo.CurrentCulture, "Row:{0} {1} format is invalid", index + 2, fieldHeaderName);
                        }
                    }
                }
            }

            if (!string.IsNullOrEmpty(this.errorList))
            {
                throw new VerticalPlatformException(this.errorList);
            }
        }

        /// <summary>
        /// Validates the item type data.
        /// </summary>
        /// <param name="cellRange">The cell range.</param>
        /// <param name="fieldHeaderName">Name of the field header.</param>
        private void ValidateItemTypeData(IRange cellRange, string fieldHeaderName)
        {
            // Values must equal a ProductType enum name, ignoring case; the name list is read once
            // per call.
            string[] productTypes = Enum.GetNames(typeof(ProductType));
            for (int index = 0; index < cellRange.Rows.Count(); index++)
            {
                if (!string.IsNullOrWhiteSpace(cellRange.Cells[index].Value.Trim()))
                {
                    if (!productTypes.Any(x => x.ToLowerInvariant() == cellRange.Cells[index].Value.Trim().ToLowerInvariant()))
                    {
                        this.errorList = string.Format(CultureInfo.CurrentCulture, "Row:{0} {1} format is invalid", index + 2, fieldHeaderName);
                    }
                }
            }

            if (!string.IsNullOrEmpty(this.errorList))
            {
                throw new VerticalPlatformException(this.errorList);
            }
        }

        /// <summary>
        /// Validates the item status data.
        /// </summary>
        /// <param name="cellRange">The cell range.</param>
        /// <param name="fieldHeaderName">Name of the field header.</param>
        private void ValidateItemStatusData(IRange cellRange, string fieldHeaderName)
        {
            // Works like ValidateItemTypeData, but checks against the Rank enum names, and blank
            // cells and an exact 'Customized' are allowed.
            string[] rankTypes = Enum.GetNames(typeof(Rank));
            for (int index = 0; index < cellRange.Rows.Count(); index++)
            {
                if (!string.IsNullOrWhiteSpace(cellRange.Cells[index].Value.Trim()) && (cellRange.Cells[index].Value.Trim() != "Customized"))
                {
                    if (!rankTypes.Any(x => x.ToLowerInvariant() == cellRange.Cells[index].Value.Trim().ToLowerInvariant()))
                    {
                        this.errorList = string.Format(CultureInfo.CurrentCulture, "Row:{0} {1} format is invalid", index + 2, fieldHeaderName);
                    }
                }
            }

            if (!string.IsNullOrEmpty(this.errorList))
            {
                throw new VerticalPlatformException(this.errorList);
            }
        }

        /// <summary>
        /// Validates the integer field data.
        /// </summary>
        /// <param name="cellRange">The cell range.</param>
        /// <param name="fieldHeaderName">Name of the field header.</param>
        private void ValidateIntegerFieldData(IRange cellRange, string fieldHeaderName, bool hasRowPrefix = false, string rowDataPrefix = "")
        {
            int integerValue;
            for (int index = 0; index < cellRange.Rows.Count(); index++)
            {
                // Replace removes every occurrence of the prefix, case-sensitively, before
                // parsing; without a prefix the trimmed text is used as is.
                string value = hasRowPrefix ? cellRange.Cells[index].Value.Trim().Replace(rowDataPrefix, string.Empty) : cellRange.Cells[index].Value.Trim();
                if (!string.IsNullOrWhiteSpace(value))
                {
                    if (!int.TryParse(value, out integerValue))
                    {
                        this.errorList = string.Format(CultureInfo.CurrentCulture, "Row:{0} {1} format is invalid", index + 2, fieldHeaderName);
                    }
                }
            }

            if (!string.IsNullOrEmpty(this.errorList))
            {
                throw new VerticalPlatformException(this.errorList);
            }
        }

        /// <summary>
        /// Validates the vendors.
        /// </summary>
        /// <param name="vendorIdRange">The vendor id range.</param>
        /// <param name="vendorNameRange">The vendor name range.</param>
        /// <param name="productTypeRange">The product type range.</param>
        private void ValidateVendors(IRange vendorIdRange, IRange vendorNameRange, IRange productTypeRange)
        {
            // Service rows are skipped as in ValidateProductIds. Each remaining non-blank id must
            // parse and resolve through GetVendor. If the row also gives a name, that name must
            // equal vendor.Name exactly, case and spacing included.
            Vendor vendor;
            for (int index = 0; index < vendorIdRange.Rows.Count(); index++)
            {
                if (!string.IsNullOrWhiteSpace(vendorIdRange.Cells[index].Value.Trim()) && !productTypeRange.Cells[index].Value.ToLowerInvariant().Trim().Contains(ProductType.Service.ToString().ToLowerInvariant()))
                {
                    int vendorId;
                    if (int.TryParse(vendorIdRange.Cells[index].Value.Trim(), out vendorId))
                    {
                        vendor = this._productService.GetVendor(vendorId);
                        if (vendor == null)
                        {
                            this.errorList = string.Format(CultureInfo.CurrentCulture, "Row:{0} Vendor id not recognized by the system", index + 2);
                        }
                        else
                        {
                            if (!string.IsNullOrWhiteSpace(vendorNameRange.Cells[index].Value))
                            {
                                if (vendor.Name != vendorNameRange.Cells[index].Value)
                                {
                                    this.errorList = string.Format(CultureInfo.CurrentCulture, "Row:{0} Vendor name not recognized by the system", index + 2);
                                }
                            }
                        }
                    }
                    else
                    {
                        this.errorList = string.Format(CultureInfo.CurrentCulture, "Row:{0} Vendor id format is invalid", index + 2);
                    }
                }
            }

            if (!string.IsNullOrEmpty(this.errorList))
            {
                throw new VerticalPlatformException(this.errorList);
            }
        }

        /// <summary>
        /// Metho to update excel sheet with selected fields.
        /// </summary>
        /// <param name="worksheet">The sheet.</param>
        /// <param name="colIndex">The col index.</param>
        private void UpdateExcelWithSeletedOptionalFields(IWorksheet worksheet, ref int colIndex)
        {
            // Each hidden field holds '|'-separated 'id,header,disabled' entries, and only the
            // header part is used here. Columns are appended in a fixed order: price, then search
            // group, then specification, then action headers.
            IEnumerable<string> searchGroupSpecificColumns = GetSelectedColumnNames(this.hdfSearchGroups.Value);
            IEnumerable<string> currencySpecificColumns = GetSelectedColumnNames(this.hdfCurrency.Value);
            IEnumerable<string> specificationSpecificColumns = GetSelectedColumnNames(this.hdfSpecifications.Value);

            this.WriteColumnHeaders(worksheet, currencySpecificColumns, ref colIndex);
            this.WriteColumnHeaders(worksheet, searchGroupSpecificColumns, ref colIndex);
            this.WriteColumnHeaders(worksheet, specificationSpecificColumns, ref colIndex);
            this.WriteActionHeaders(worksheet, this.hdfActions.Value, ref colIndex);
        }

        /// <summary>
        /// Method to set values for the desired optional fields being selected.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="fieldPrefix">The field prefix.</param>
        /// <param name="fieldName">Name of the field.</param>
        /// <param name="hiddenField">The hidden field.</param>
        /// <param name="isItemDisabled"></param>
        private void SetHiddenFieldValue(int id, string fieldPrefix, string fieldName, HiddenField hiddenField, bool isItemDisabled)
        {
            // Entries are joined with '|'; for example, id 7, prefix 'SG:', name 'Size' and not
            // disabled give '7,SG:Size,false', and a second entry is appended after a '|'.
            if (!string.IsNullOrWhiteSpace(hiddenField.Value))
            {
                hiddenField.Value += string.Format(CultureInfo.InvariantCulture, "|{0},{1}{2},{3}", id, fieldPrefix, fieldName, isItemDisabled.ToString().ToLowerInvariant());
            }
            else
            {
                hiddenField.Value += string.Format(CultureInfo.InvariantCulture, "{0},{1}{2},{3}", id, fieldPrefix, fieldName, isItemDisabled.ToString().ToLowerInvariant());
            }
        }

        /// <summary>
        /// Method to parse column headers and return back corresponding field key names.
        /// </summary>
        /// <param name="columnString">The column string.</param>
        /// <returns></returns>
        private IEnumerable<string> GetSelectedColumnNames(string columnString)
        {
            if (string.IsNullOrWhiteSpace(columnString))
            {
                return null;
            }
            else
            {
                // Returns the second comma-separated part of each entry, or null for an entry
                // without a comma; '7,SG:Size,false|0,Spec:Width,true' yields 'SG:Size' and
                // 'Spec:Width'. The result is lazy and splits the text again on each enumeration.
                return columnString.Split('|').Select(x => x.Split(',').Length > 1 ? x.Split(',')[1] : null);
            }
        }

        /// <summary>
        /// Method that reads uploaded Excel File Metadata.
        /// </summary>
        /// <param name="workbook">A instance of the IWorkbook.</param>
        private void ReadUploadedExcelFileMetaData(IWorkbook workbook)
        {
            // Fills the hidden fields from the uploaded sheet. It first adds entries for every
            // specification type, search group and enabled action tied to the sheet's category
            // ids. It then adds a disabled entry for each prefixed header already present in row
            // 1.
            int columIndex = 1;

            IWorksheet worksheet = workbook.Worksheets[0];
            // Starts at the header row, so the search below ends on the first blank Item Type
            // cell.
            this.LastRowWithDataIndex = 1;
            string cellValue;
            ActionContentInformationCollection actionContentInformationCollection = new ActionContentInformationCollection();
            SpecificationTypeCollection specificationTypeCollection = new SpecificationTypeCollection();
            SearchGroupCollection searchGroupCollection = new SearchGroupCollection();
            IRange categoryIdNumberRange = null;
            int[] categoryIds = null;
            string currentHeader = string.Empty;
            string realCurrentHeader = string.Empty;
            List<string> validPrefixes = GetHeaderPrefixCollection();
            List<string> allValidFieldNames = new List<string>();

            // Scans row 1 from left to right until the first blank header, recording every header
            // and the positions of Category Id and Item Type.
            while (!string.IsNullOrEmpty(cellValue = worksheet.Range[1, columIndex].Value.Trim().ToLowerInvariant()))
            {
                currentHeader = worksheet.Range[1, columIndex].Value.Trim();
                realCurrentHeader = RemoveHeaderPrefix(currentHeader);

                _allHeadersInExcel.Add(columIndex, currentHeader.ToLowerInvariant());
                // Prefixed headers are kept in their original case for the second pass that adds
                // disabled entries.
                if (validPrefixes.Any(x => currentHeader.ToLowerInvariant().StartsWith(x, StringComparison.InvariantCulture)))
                {
                    allValidFieldNames.Add(currentHeader);
                }

                if (string.Equals(cellValue, "Category Id".ToLowerInvariant()))
                {
                    this.CategoryIdColumnIndex = columIndex;
                }
                else if (string.Equals(cellValue, "Item Type".ToLowerInvariant()))
                {
                    this.ItemTypeColumnIndex = columIndex;
                }

                columIndex++;
            }

            if (this.ItemTypeColumnIndex > 0)
            {
                while (!string.IsNullOrEmpty(worksheet.Range[this.LastRowWithDataIndex, this.ItemTypeColumnIndex].Value.Trim()))
                {
                    this.LastRowWithDataIndex++;
                }
            }

            // LastRowWithDataIndex > 2 means row 2 has an Item Type, that is, at least one data
            // row exists.
            if (this.CategoryIdColumnIndex > 0 && this.ItemTypeColumnIndex > 0 && this.LastRowWithDataIndex > 2)
            {
                categoryIdNumberRange = worksheet.Range[2, this.CategoryIdColumnIndex, this.LastRowWithDataIndex - 1, this.CategoryIdColumnIndex];

                IRange itemType = worksheet.Range[2, this.ItemTypeColumnIndex, this.LastRowWithDataIndex - 1, this.ItemTypeColumnIndex];
                // Category cells are checked again here. The array repeats an id that appears on
                // several rows, so an action tied to a repeated category is added once per
                // occurrence.
                categoryIds = this.ConvertToCategoryIntArray(categoryIdNumberRange, itemType);
                if (categoryIds != null && categoryIds.Length > 0)
                {
                    foreach (int categoryId in categoryIds)
                    {
                        ActionContentInformationCollection actionContentInformationCollectionByCategory = this._leadService.GetActionContentInformation(this.SiteId, ContentType.Category, categoryId);
                        // Only actions whose content is present and enabled are offered.
                        actionContentInformationCollection.AddRange(actionContentInformationCollectionByCategory.Where(x => x.ActionContent != null && x.ActionContent.Enabled));
                    }

                    //// set specification type fields 
                    specificationTypeCollection = this._productService.GetSpecificationTypeByCategoryIdsList(categoryIds);
                    foreach (SpecificationType specificationType in specificationTypeCollection)
                    {
                        // Entries built here are not disabled and carry the real id and the
                        // prefixed name, such as 'Spec:' followed by the type name.
                        this.SetHiddenFieldValue(specificationType.Id, "Spec:", specificationType.SpecType, this.hdfSpecifications, false);
                    }

                    //// set search group field(s)
                    searchGroupCollection = this._searchCategoryService.GetSearchGroupsByCategoryIdsList(categoryIds);
                    foreach (SearchGroup searchGroup in searchGroupCollection)
                    {
                        this.SetHiddenFieldValue(searchGroup.Id, "SG:", searchGroup.Name, this.hdfSearchGroups, false);
                    }

                    foreach (ActionContentInformation action in actionContentInformationCollection)
                    {
                        //// prefix is concatenated with Action- else description spec group (i.e. spec group that begins with Default string) will be rendered as Action field
                        this.SetHiddenFieldValue(action.Action.Id, "Action-" + (this._productService.ProductActionHeaderPrefix), action.Action.Name, this.hdfActions, false);
                    }

                    foreach (var fieldName in allValidFieldNames)
                    {
                        //// if fieldName doesnt belong to any of the above categories then it belongs to a collection that has been deleted in the administration screen
                        //// the presence of this headerName now indicates that the excel sheet has this regiester/field header (even though it has been deleted) 
                        //// hence certain operations like selection of these headers concerning specification types/search groups/actions etc. will throw "ItemToMove or ItemToWhichToMove is null" errors
                        //// the below method will just set the hdfSpecifications.Value/hdfSearchGroups.Value/hdfActions.Value to the remaining headers in the category (that have not been deleted) 
                        //// so that while moving into the products administration screen it doesnt break, and also disables the controls for instances where the collection item has been deleted
                        if (fieldName.StartsWith("Spec:", StringComparison.InvariantCulture))
                        {
                            // Disabled entries use id 0 and the full header text as the name; the
                            // prefix argument is empty because the header already contains one.
                            this.SetHiddenFieldValue(0, string.Empty, fieldName, this.hdfSpecifications, true);
                        }
                        else if (fieldName.StartsWith("SG:", StringComparison.InvariantCulture))
                        {
                            this.SetHiddenFieldValue(0, string.Empty, fieldName, this.hdfSearchGroups, true);
                        }
                        else if (fieldName.StartsWith("Action-" + this._productService.ProductActionHeaderPrefix, StringComparison.InvariantCulture) &&
                                 fieldName.Count(x => x == ':') == 1)
                        {
                            // The header must contain exactly one ':'. The sub-columns that
                            // WriteActionHeaders writes append ':' plus a suffix, which gives them
                            // one more colon than the action header they extend, so they are left
                            // out.
                            this.SetHiddenFieldValue(0, string.Empty, fieldName, this.hdfActions, true);
                        }
                        else if (fieldName.StartsWith("Price:", StringComparison.InvariantCulture))
                        {
                            // hdfCurrency receives entries only from the Price: headers found in
                            // the sheet, and always as disabled entries.
                            this.SetHiddenFieldValue(0, string.Empty, fieldName, this.hdfCurrency, true);
                        }
                    }
                }

                // Shown only when both key columns exist and at least one data row was found.
                NotifyHelper.SetMessage("Template successfully uploaded", "ok");
            }
            else if (this.CategoryIdColumnIndex > 0 && this.ItemTypeColumnIndex > 0 && !(this.LastRowWithDataIndex > 2))
            {
                // Both key columns exist but no data row follows the header; if either column is
                // missing, neither branch runs and no message is set.
                throw new VerticalPlatformException("Please upload an excel file that has data");
            }
        }

        /// <summary>
        /// Method to populate column headers for all selected options.
        /// </summary>
        /// <param name="worksheet">The worksheet.</param>
        /// <param name="columnNames">The column names.</param>
        /// <param name="colIndex">Index of the col.</param>
        private void WriteColumnHeaders(IWorksheet worksheet, IEnumerable<string> columnNames, ref int colIndex)
        {
            // Appends each name that is not already in row 1 at colIndex and advances colIndex by
            // one. Matching is exact and case-sensitive against the row-1 text. The row-1 scan
            // resumes from where it stopped, so headers already read are not read again for later
            // names.
            if (columnNames != null)
            {
                int rowIndex = 1;
                List<string> columns = new List<string>();

                foreach (string columnName in columnNames)
                {
                    while (!string.IsNullOrWhiteSpace(worksheet.Range[1, rowIndex].Value))
                    {
                        columns.Add(worksheet.Range[1, rowIndex].Value);
                        rowIndex++;
                    }

                    if (columns.Count(x => x == columnName) == 0)
                    {
                        this._productService.PopulateColumnHeader(worksheet, colIndex, columnName);
                        colIndex = colIndex + 1;
                    }
                }
            }
        }

        /// <summary>
        /// Method to populate action columns related headers.
        /// </summary>
        /// <param name="actions">The actions.</param>
        private void WriteActionHeaders(IWorksheet worksheet, string actions, ref int colIndex)
        {
            // Each entry has the form 'id,header,disabled'. For an action whose header is not yet
            // in row 1, it writes three columns: the header, header:ActionSortOrderHeader and
            // header:DefaultAction. External actions get two more: a common click-through URL
            // column named from the action's own name, and header:NewWindowHeader. colIndex
            // therefore advances by 3 or 5.
            if (string.IsNullOrEmpty(actions))
            {
                return;
            }

            int rowIndex = 1;

            IList<string> columns = new List<string>();

            // Row-1 headers are read once before anything is written, so two entries with the same
            // header would both write columns.
            while (!string.IsNullOrWhiteSpace(worksheet.Range[1, rowIndex].Value))
            {
                columns.Add(worksheet.Range[1, rowIndex].Value);
                rowIndex++;
            }

            IEnumerable<string> actionValues = actions.Split('|');
            foreach (string actionValue in actionValues)
            {
                if (!string.IsNullOrWhiteSpace(actionValue))
                {
                    string[] actionData = actionValue.Split(',');
                    // The id part must be an integer, or int.Parse throws; the action is fetched
                    // even when its header already exists.
                    Action action = this._leadService.GetAction(int.Parse(actionData[0], CultureInfo.InvariantCulture));
                    if (columns.Count(x => x == actionData[1]) == 0)
                    {
                        string headerText;
                        this._productService.PopulateColumnHeader(worksheet, colIndex++, actionData[1]);
                        headerText = string.Format(CultureInfo.InvariantCulture, "{0}:{1}", actionData[1], this._productService.ActionSortOrderHeader);
                        this._productService.PopulateColumnHeader(worksheet, colIndex++, headerText);
                        headerText = string.Format(CultureInfo.InvariantCulture, "{0}:{1}", actionData[1], this._productService.DefaultAction);
                        this._productService.PopulateColumnHeader(worksheet, colIndex++, headerText);

                        if (action.ActionType == ActionType.External)
                        {
                            string actionName = "Action-" + "Common:" + action.Name;
                            headerText = string.Format(CultureInfo.InvariantCulture, "{0}:{1}", actionName, this._productService.ClickThroughUrlHeader);
                            this._productService.PopulateColumnHeader(worksheet, colIndex++, headerText);
                            headerText = string.Format(CultureInfo.InvariantCulture, "{0}:{1}", actionData[1], this._productService.NewWindowHeader);
                            this._productService.PopulateColumnHeader(worksheet, colIndex++, headerText);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Method to color the worksheet cells.
        /// </summary>
        /// <param name="workbook">The workbook.</param>
        /// <param name="worksheet">The sheet.</param>
        /// <param name="colIndex">The colIndex.</param>
        /// <param name="categoryIdColumnIndex">Index of the category id column.</param>
        /// <param name="mandatoryFields">The mandatory fields.</param>
        /// <param name="rowBottomIndex">Index of the row below the last data row.</param>
        /// <param name="itemTypeColumnIndex">Index of the item type column.</param>
        private bool ColorWorksheet(IWorkbook workbook, IWorksheet worksheet, int colIndex, int categoryIdColumnIndex, string[] mandatoryFields, int rowBottomIndex, int itemTypeColumnIndex)
        {
            // Builds a lowercase header-to-column map for row 1 up to colIndex - 1. It then walks
            // the data rows until the first blank Item Type cell, shading each row's action,
            // search group and specification cells that apply to its categories. Finally it shades
            // every mandatory column over the data rows. It always returns true.
            IRange columns = worksheet.Range[1, 1, 1, colIndex - 1];
            Hashtable columnHashTable = this.ConvertToHashTable(columns);

            int rowCounter = 2;
            SpecificationTypeCollection specificationTypeCollection = new SpecificationTypeCollection();
            SearchGroupCollection searchGroupCollection = new SearchGroupCollection();
            ActionContentInformationCollection actionContentInformationCollection = new ActionContentInformationCollection();
            while (!string.IsNullOrEmpty(worksheet.Range[rowCounter, itemTypeColumnIndex].Value.Trim()))
            {
                // 'model' rows, compared in lowercase, are skipped and left unshaded.
                if (worksheet.Range[rowCounter, itemTypeColumnIndex].Value.Trim().ToLowerInvariant() == "model")
                {
                    rowCounter++;
                    continue;
                }

                // A blank category cell ends the walk, and any later rows stay unshaded.
                if (string.IsNullOrEmpty(worksheet.Range[rowCounter, categoryIdColumnIndex].Value.Trim()))
                {
                    break;
                }

                // The cell may hold several ids, separated by any character of
                // ExcelMultiValueDelimiter; Convert.ToInt32 throws on a piece that is not an
                // integer.
                int[] categoryIds = worksheet.Range[rowCounter, categoryIdColumnIndex].Value.Split(Configuration.ExcelMultiValueDelimiter.ToCharArray()).Select(x => Convert.ToInt32(x, CultureInfo.InvariantCulture)).ToArray();
                searchGroupCollection = this._searchCategoryService.GetSearchGroupsByCategoryIdsList(categoryIds);
                specificationTypeCollection = this._productService.GetSpecificationTypeByCategoryIdsList(categoryIds);

                foreach (int categoryId in categoryIds)
                {
                    //// color the action cells
                    actionContentInformationCollection = this._leadService.GetActionContentInformation(this.SiteId, ContentType.Category, categoryId);
                    foreach (ActionContentInformation actionInformation in actionContentInformationCollection)
                    {
                        if (actionInformation.ActionContent != null && actionInformation.ActionContent.Enabled)
                        {
                            string actionColumnKey = "Action-" + this._productService.ProductActionHeaderPrefix + actionInformation.Action.Name;
                            foreach (string key in columnHashTable.Keys)
                            {
                                // Prefix matching shades the action header and every sub-column
                                // that begins with it, such as its sort-order and default columns.
                                if (key.StartsWith(actionColumnKey.ToLowerInvariant(), StringComparison.InvariantCulture))
                                {
                                    this.ColorizeCells(worksheet, rowCounter, (int)columnHashTable[key]);
                                }
                            }
                        }
                    }
                }

                //// color the search group cells
                foreach (SearchGroup searchGroup in searchGroupCollection)
                {
                    string searchGroupColumnKey = "SG:" + searchGroup.Name;
                    // Search group and specification cells are shaded only when the exact
                    // lowercased header exists.
                    if (columnHashTable.ContainsKey(searchGroupColumnKey.ToLowerInvariant()))
                    {
                        this.ColorizeCells(worksheet, rowCounter, (int)columnHashTable[searchGroupColumnKey.ToLowerInvariant()]);
                    }
                }

                //// color the specification cells
                foreach (SpecificationType specificationType in specificationTypeCollection)
                {
                    string specTypeColumnKey = "Spec:" + specificationType.SpecType;
                    if (columnHashTable.ContainsKey(specTypeColumnKey.ToLowerInvariant()))
                    {
                        this.ColorizeCells(worksheet, rowCounter, (int)columnHashTable[specTypeColumnKey.ToLowerInvariant()]);
                    }
                }

                rowCounter++;
            }

            IRange workSheetDataArea;
            foreach (string mandatoryField in mandatoryFields)
            {
                // mandatoryFields are already lowercase, matching the map keys; each column is
                // shaded from row 2 to rowBottomIndex - 1, the last data row.
                workSheetDataArea = worksheet.Range[2, (int)columnHashTable[mandatoryField], rowBottomIndex - 1, (int)columnHashTable[mandatoryField]];
                workSheetDataArea.CellStyle.Interior.ColorIndex = ExcelKnownColors.Pale_blue;
            }

            bool isWorksheetColored = true;
            return isWorksheetColored;
        }

        /// <summary>
        /// Method to colorize a single cell.
        /// </summary>
        /// <param name="worksheet">The object.</param>
        /// <param name="rowId">The row id.</param>
        /// <param name="columnId">The column id.</param>
        private void ColorizeCells(IWorksheet worksheet, int rowId, int columnId)
        {
            IRange workSheetDataArea = worksheet.Range[rowId, columnId];
            workSheetDataArea.CellStyle.Interior.ColorIndex = ExcelKnownColors.Pale_blue;
        }

        /// <summary>
        /// Method for checking the format of the uploaded file as xls or xlsx.
        /// </summary>
        /// <param name="fileExt">The file ext.</param>
        /// <returns>True/False based on the file extension.</returns>
        private bool CheckforFileType(out string fileExt)
        {
            // The extension is the text after the last '.', lowercased, so 'Parts.XLS' gives 'xls'
            // and true.
            string[] strArr = this.fuLoadPreExcel.PostedFile.FileName.Split('.');
            fileExt = strArr[strArr.Length - 1].ToString().ToLowerInvariant();
            if (fileExt == "xlsx" || fileExt == "xls")
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Method to convert excel range to string array.
        /// </summary>
        /// <param name="range">The range object.</param>
        /// <returns>The string array.</returns>
        private string[] ConvertToStringArray(IRange range)
        {
            // Null cells become empty strings; other cells are lowercased and trimmed, in the
            // range's cell order.
            string[] data = new string[range.Count];
            for (int counter = 0; counter < range.Count; counter++)
            {
                if (range.Cells[counter].Value == null)
                {
                    data[counter] = string.Empty;
                }
                else
                {
                    data[counter] = range.Cells[counter].Value.ToLowerInvariant().Trim();
                }
            }

            return data;
        }

        /// <summary>
        /// Validate each product compression name(s) are associated with a singular and same product vendor.
        /// </summary>
        /// <param name="vendorRange">The vendor range.</param>
        /// <param name="productCompressionRange">The product compression range.</param>
        private void ValidateCompressionProductVendors(IRange vendorRange, IRange productCompressionRange)
        {
            // If either range is missing, there is nothing to compare.
            if (productCompressionRange == null || vendorRange == null)
            {
                return;
            }

            // productCompressionNames remembers the vendor id text from the first row that uses
            // each name, and productCompressionNameOriginalRowId remembers that row's sheet number
            // so it can be reported as well. Example: name 'A' with vendor 5 in rows 2 and 3 and
            // vendor 7 in row 4 reports rows 2 and 4.
            Dictionary<string, string> productCompressionNames = new Dictionary<string, string>();
            Dictionary<string, int> productCompressionNameOriginalRowId = new Dictionary<string, int>();
            List<int> compressionRowIdsWithDiscrepancies = new List<int>();

            ////only validate this method's data for non-empty product compression names; row ids are 
            ////base 1 and then shift 1 for the heading row implying shift 2
            for (int index = 0; index < productCompressionRange.Count; index++)
            {
                string productCompression = productCompressionRange.Cells[index].Value;
                string productVendorId = vendorRange.Cells[index].Value;

                if (!string.IsNullOrWhiteSpace(productCompression))
                {
                    ////first populate with the 1st encountered row (will be used to populate error order display)
                    if (!productCompressionNameOriginalRowId.ContainsKey(productCompression))
                    {
                        productCompressionNameOriginalRowId.Add(productCompression, index + 2);
                    }

                    if (productCompressionNames.ContainsKey(productCompression))
                    {
                        // The comparison is ordinal on the raw, untrimmed cell text, and names are
                        // keyed case-sensitively.
                        if (!string.Equals(productCompressionNames[productCompression], productVendorId, StringComparison.InvariantCulture))
                        {
                            if (!compressionRowIdsWithDiscrepancies.Contains(index + 2))
                            {
                                compressionRowIdsWithDiscrepancies.Add(index + 2);
                            }

                            //// check if the first product compression name instance had been previously added for error display
                            if (productCompressionNameOriginalRowId.ContainsKey(productCompression) && !compressionRowIdsWithDiscrepancies.Contains(productCompressionNameOriginalRowId[productCompression]))
                            {
                                compressionRowIdsWithDiscrepancies.Add(productCompressionNameOriginalRowId[productCompression]);
                            }
                        }
                    }
                    else
                    {
                        productCompressionNames.Add(productCompression, productVendorId);
                    }
                }
            }

            //// order by ascending order and populate the error string
            foreach (int rowId in compressionRowIdsWithDiscrepancies.OrderBy(x => x))
            {
                this.errorList = string.Format(CultureInfo.CurrentCulture, "Row:{0} Vendor id must be same for the given product compression name", rowId);
            }

            if (!string.IsNullOrEmpty(this.errorList))
            {
                throw new VerticalPlatformException(this.errorList);
            }
        }

        /// <summary>
        /// Method to convert excel range to intgeer array.
        /// </summary>
        /// <param name="range">The range object.</param>
        /// <returns>The integer array.</returns>
        private int[] ConvertToCategoryIntArray(IRange range, IRange productTypeValues)
        {
            // Walks each data row, skipping rows whose Item Type is exactly 'Model', and splits
            // the category cell on ExcelMultiValueDelimiter characters. Each piece must be an
            // integer that names an existing category, and ServiceType rows need VariableContent
            // categories. For example, a cell holding ids 4 and 9, where 9 is unknown, collects
            // both ids and reports 'not recognized' for that row.
            List<int> categoryValue = new List<int>();
            int intValue = 0;

            int counter = 0;
            while (counter < range.Count)
            {
                string[] stringValue = null;
                if (productTypeValues.Cells[counter].Value.Trim() == "Model")
                {
                    counter++;
                    continue;
                }
                else if (string.IsNullOrEmpty(range.Cells[counter].Value))
                {
                    this.errorList = string.Format(CultureInfo.CurrentCulture, "Row:{0} Category id is invalid", counter + 2);
                }
                else
                {
                    stringValue = range.Cells[counter].Value.Split(Configuration.ExcelMultiValueDelimiter.ToCharArray());
                    foreach (var categoryIdValue in stringValue)
                    {
                        //// Row:1 is considered as the header row ; In the excel template the for loop begins from Row:2/RowIndex:1

                        bool isValidId = int.TryParse(categoryIdValue, out intValue);
                        if (!isValidId)
                        {
                            this.errorList = string.Format(CultureInfo.CurrentCulture, "Row:{0} Category id format is invalid", counter + 2);
                        }
                        else
                        {
                            // The id is collected before the existence lookup, but any failed
                            // lookup queues an error and the method throws at the end, so callers
                            // only ever receive fully recognized ids.
                            categoryValue.Add(intValue);
                            Category category = this._categoryService.GetById(intValue);
                            if (category == null)
                            {
                                this.errorList = string.Format(CultureInfo.CurrentCulture, "Row:{0} Category id not recognized by the system", counter + 2);
                            }
                            else
                            {
                                // ServiceType is compared by its exact enum name, unlike the
                                // case-insensitive 'service' containment test used by the vendor
                                // and product id checks.
                                if (productTypeValues.Cells[counter].Value.Trim() == ProductType.ServiceType.ToString())
                                {
                                    if (category.MatrixType != MatrixType.VariableContent)
                                    {
                                        this.errorList = string.Format(CultureInfo.CurrentCulture, "Row:{0} For service products category id {1} matrix type should be {2}", counter + 2, categoryIdValue, MatrixType.VariableContent.ToString());
                                    }
                                }
                            }
                        }
                    }
                }

                counter++;
            }

            if (!string.IsNullOrEmpty(this.errorList))
            {
                throw new VerticalPlatformException(this.errorList);
            }

            return categoryValue.ToArray();
        }

        /// <summary>
        /// Validates the Product Compression Group.
        /// </summary>
        /// <param name="compressionGroupRange">The compression group range.</param>
        private void ValidateCompressionGroups(IRange compressionGroupRange, IRange parentProductRange)
        {
            // Loads the site's compression groups once. Each comma-separated piece, taken exactly
            // as split, must equal a GroupTitle, case included.
            ProductCompressionGroupCollection productCompressionGroupCollection = this._productService.GetProductCompressionGroupsBySiteId(this.SiteId);
            for (int index = 0; index < compressionGroupRange.Count; index++)
            {
                if (!string.IsNullOrWhiteSpace(compressionGroupRange.Cells[index].Value))
                {
                    string[] compressionGroupValue = compressionGroupRange.Cells[index].Value.Split(',');
                    foreach (string compressionGroup in compressionGroupValue)
                    {
                        var compressionGroupCheck = productCompressionGroupCollection.FirstOrDefault(x => x.GroupTitle.Equals(compressionGroup, StringComparison.InvariantCulture));

                        if (compressionGroupCheck == null)
                        {
                            this.errorList = string.Format(CultureInfo.CurrentCulture, "Row:{0} Compression Group not recognized by the system", index + 2);
                        }
                    }
                }
            }

            if (!string.IsNullOrEmpty(this.errorList))
            {
                throw new VerticalPlatformException(this.errorList);
            }
        }

        /// <summary>
        /// Method to convert excel sheet columns to Hashtable.
        /// </summary>
        /// <param name="range">The range.</param>
        /// <returns>The hashtable.</returns>
        private Hashtable ConvertToHashTable(IRange range)
        {
            // Maps each non-blank lowercased, trimmed header to its 1-based column, which assumes
            // the range starts at column 1 as it does in ColorWorksheet. A repeated header throws
            // ArgumentException unless it contains 'action-'; in that case the first column is
            // kept.
            Hashtable table = new Hashtable();
            string actionStringLowerCase = "Action-".ToLowerInvariant();
            for (int counter = 0; counter < range.Count; counter++)
            {
                if (!string.IsNullOrEmpty(range.Cells[counter].Value))
                {
                    string value = range.Cells[counter].Value.ToLowerInvariant().Trim();
                    if (!table.Contains(value))
                    {
                        table.Add(range.Cells[counter].Value.ToLowerInvariant().Trim(), counter + 1);
                    }
                    else
                    {
                        if (!value.Contains(actionStringLowerCase))
                        {
                            throw new ArgumentException("Duplicate Columns Exists in the Excel File");
                        }
                    }
                }
            }

            return table;
        }

        /// <summary>
        /// Page_Loads this instance.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">EventArgs instance containing the event data.</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            this.Title = "Product Template Creation";
            // Shows the mandatory list with a space after each comma.
            this.lblmandatoryFields.Text = string.Format(CultureInfo.InvariantCulture, "<b>Following fields are mandatory : </b>{0}", ProductService.ProductUploadTemplateMandatoryFields.Replace(",", ", "));
            // Every postback that carries a non-empty file replaces the session copy, so the
            // download button works from the most recently posted file.
            if (this.fuLoadPreExcel.PostedFile != null && this.fuLoadPreExcel.PostedFile.ContentLength > 0)
            {
                this.PostedFile = this.fuLoadPreExcel.PostedFile;
            }
        }

        /// <summary>
        /// Download product upload template button click event handler.
        /// </summary>
        protected void btnDownloadFile_Click(object sender, EventArgs e)
        {
            // Download button: returns either a blank template or the stored upload with its cells
            // shaded.
            this.CreateProductUploadTemplate();
        }

        /// <summary>
        /// Produces the downloadable workbook. With no stored upload, it writes the product headers
        /// plus the optional columns chosen in the hidden fields. With a stored upload, it runs the
        /// full validation and shading on that sheet. Either way, it saves the result under the
        /// template folder and streams it back as an attachment.
        /// </summary>
        private void CreateProductUploadTemplate()
        {
            ExcelEngine excelEngine = new ExcelEngine();
            IWorkbook workbook = null;
            try
            {
                bool isCsvFormat = false;
                bool isXlsxFormat = false;
                string fileName = string.Empty;

                excelEngine.ThrowNotSavedOnDestroy = false;
                IApplication application = excelEngine.Excel;

                // No stored file, or an empty one, means a new blank workbook; the isCsvFormat
                // flag marks that case, and the result is still saved as xlsx.
                if (this.PostedFile == null || this.PostedFile.InputStream.Length == 0)
                {
                    workbook = application.Workbooks.Create();
                    isCsvFormat = true;
                }
                else
                {
                    //// to ensure the right content is pushed to the write stream of the file
                    this.PostedFile.InputStream.Seek(0, SeekOrigin.Begin);

                    //// if uploaded file was in xlsx format
                    if (this.PostedFile.FileName.EndsWith(this.GetExcelExtension(ExcelVersion.Excel2007), StringComparison.InvariantCulture))
                    {
                        isXlsxFormat = true;
                        //// having set flag isXlsxFormat to true (to support 100,000 rows in xlsx formatted excel templates)
                        workbook = application.Workbooks.Open(this.PostedFile.InputStream, ExcelOpenType.Automatic);
                    }
                    else
                    {
                        workbook = application.Workbooks.Open(this.PostedFile.InputStream);
                    }
                }

                IWorksheet worksheet = workbook.Worksheets[0];
                int colIndex = 1;

                if (isCsvFormat)
                {
                    //// this a blank template...create column headers for the likes of product id, product name etc in the Default sheet
                    colIndex = this._productService.PopulateProductColumnHeaders(worksheet);
                    //// labels for currency, specs, search grps, actions etc are depicted in columns beyond the basic specifications i.e product id, product name, vendor etc
                    this.UpdateExcelWithSeletedOptionalFields(worksheet, ref colIndex);
                }
                else
                {
                    //// this is an Excel template uploaded by the user - apply colouring onto the Excel and return it back for download
                    this.ManipulateMissingFields(workbook);
                }

                // The save folder is created if needed; failures here are only reported.
                this.VerifyTemplateUploadDirectory(this.FileSaveDirectoryPath);
                //// naming convention of the saved file as downloadTemplate_dd_MM_yy_hh_mm_tt with the excel extension

                fileName = "downloadTemplate_" + DateTime.Now.ToString("dd_MM_yy", CultureInfo.InvariantCulture) + "_" + DateTime.Now.ToString("hh_mm_tt", CultureInfo.InvariantCulture) + "." + this.GetExcelExtension(isXlsxFormat || isCsvFormat ? ExcelVersion.Excel2007 : ExcelVersion.Excel97to2003);

                // xlsx is used for blank templates and for uploaded xlsx files, while .xls uploads
                // are returned as .xls; the file name built above follows the same choice.
                if (isXlsxFormat || isCsvFormat)
                {
                    workbook.Version = ExcelVersion.Excel2007;
                }
                else
                {
                    workbook.Version = ExcelVersion.Excel97to2003;
                }

                // The name carries only a minute-level stamp, so two downloads in the same minute
                // share a path and the later save overwrites the earlier file.
                string filePath = this.FileSaveDirectoryPath + fileName;

                //// save then within the server directory for download
                workbook.SaveAs(filePath);

                //// push it down as a file for download
                this.Response.ContentType = "application/octet-stream";
                // The generated file name is quoted in the header so the browser saves the
                // attachment under it.
                this.Response.AppendHeader("Content-Disposition", "attachment; filename=\"" + fileName + "\"");
                this.Response.WriteFile(filePath);
                // Response.End stops the request by raising ThreadAbortException, which the catch
                // below does not handle; the finally block still closes the workbook and disposes
                // the engine.
                this.Response.End();
            }
            catch (VerticalPlatformException exception)
            {
                // Validation errors from ManipulateMissingFields are shown as a message, and no
                // file is sent.
                NotifyHelper.SetMessage(exception.Message, "error");
            }
            finally
            {
                if (workbook != null)
                {
                    workbook.Close();
                }

                if (excelEngine != null)
                {
                    excelEngine.Dispose();
                }
            }
        }

        /// <summary>
        /// Verifies the template upload directory.
        /// </summary>
        /// <param name="fileSaveDirectoryPath">The file save directory path.</param>
        private void VerifyTemplateUploadDirectory(string fileSaveDirectoryPath)
        {
            // Failures are logged and shown as a message but not rethrown, so callers carry on
            // whether or not the folder now exists.
            if (!Directory.Exists(fileSaveDirectoryPath))
            {
                try
                {
                    Directory.CreateDirectory(fileSaveDirectoryPath);
                }
                catch (IOException exception)
                {
                    Log.Error("Product template excels directory does not exist. Error occurred while creating directory " + fileSaveDirectoryPath);
                    Log.Error(exception);
                    NotifyHelper.SetMessage("Product template excels directory does not exist. Error occurred while creating directory " + fileSaveDirectoryPath, "error");
                }
                catch (UnauthorizedAccessException e)
                {
                    Log.Error(e);
                    NotifyHelper.SetMessage("Does not have the required permission to create folder at '" + fileSaveDirectoryPath + "'.", "error");
                }
                catch (ArgumentException a)
                {
                    Log.Error(a);
                    NotifyHelper.SetMessage("Error occurred while creating directory. Invalid directory path.", "error");
                }
                catch (NotSupportedException ns)
                {
                    Log.Error(ns);
                    NotifyHelper.SetMessage("Error occurred while creating directory. Invalid directory path.", "error");
                }
            }
        }

        /// <summary>
        /// Resets  the  optional  fields.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The EventArgs instance containing the event data.</param>
        protected void btnReset_Click(object sender, EventArgs e)
        {
            // Clearing the stored file as well makes the next download produce a blank template.
            this.ResetControls();
            this.PostedFile = null;
        }

        /// <summary>
        /// Resets the other controls apart from file upload.
        /// </summary>
        private void ResetControls()
        {
            // Clears the four hidden fields that carry the optional column selections, along with
            // the two text boxes.
            this.hdfActions.Value = string.Empty;
            this.hdfCurrency.Value = string.Empty;
            this.hdfSearchGroups.Value = string.Empty;
            this.hdfSpecifications.Value = string.Empty;
            this.txtSpecificationType.Text = string.Empty;
            this.txtCategoryId.Text = string.Empty;
        }

        /// <summary>
        /// Returns the relevant Excel extension based on the Excel version.
        /// </summary>
        /// <param name="version">The version.</param>
        /// <returns>The excel extension.</returns>
        private string GetExcelExtension(ExcelVersion version)
        {
            string excelExtension = string.Empty;

            // Any version other than these three yields an empty extension.
            switch (version)
            {
                case ExcelVersion.Excel2007:
                    excelExtension = "xlsx";
                    break;
                case ExcelVersion.Excel2010:
                    excelExtension = "xlsx";
                    break;
                case ExcelVersion.Excel97to2003:
                    excelExtension = "xls";
                    break;
            }

            return excelExtension;
        }
        #endregion
    }
}
