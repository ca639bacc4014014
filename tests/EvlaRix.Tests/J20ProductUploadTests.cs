/*
 * Uploads .xlsx product files through the admin pages in a signed-in browser and checks each
 * outcome on the pages and in the database through Site.Sql. Workbook builds each upload's bytes
 * in memory from a header row and data rows. WaitForStatus polls the rapid_task row that an
 * accepted upload creates until the background program sets the status it is given. The full
 * upload test needs its steps in this order: upload, wait, review on the bulk upload page, save
 * the batch, wait again, then query the saved tables. Run is added to product names so that
 * queries by exact name find only this run's rows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using NPOI.XSSF.UserModel;
using Xunit;

namespace EvlaRix.Tests
{
    // J20: product uploads: a product template uploaded, staged by the background program (stubs/SchedulerService), reviewed and
    // saved; a vendor's sponsored products file.
    public class J20ProductUploads
    {
        /// <summary>
        /// Hex text of the UTC tick count, set once when the class is first used. It is appended to
        /// names such as 'Upload lens ' + Run.
        /// </summary>
        private static readonly string Run = DateTime.UtcNow.Ticks.ToString("x");

        [Fact]
        public void AnUploadedProductTemplateIsStagedReviewedAndSaved()
        {
            using (Browser admin = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                // The template's columns are those that the template page names mandatory.
                admin.Get("/ModuleAdmin/Product/ProductTemplateCreation.aspx");
                // Takes the text after 'mandatory : </b>' up to the next tag and splits it on
                // commas, so the columns keep the page's order. With no such marker the match is
                // empty, the list holds a single empty string, and the assert below fails.
                List<string> columns = Regex.Match(admin.Html, @"mandatory : </b>([^<]*)").Groups[1].Value.Split(',').Select(c => c.Trim()).ToList();
                Assert.Contains("Item Type", columns);
                // Two columns beyond the mandatory ones. The final query checks their values,
                // 19.90 and 50 mm, on the saved product.
                columns.AddRange(new[] { "Price:USD", "Spec:Test Focal Length" });
                // Builds one data row in column order. Each known header gets its value and every
                // other mandatory column stays null, which leaves an empty cell. A null rowParent
                // makes the row Unique; a parent reference makes it a Model row, and then its
                // Category Id may also be null.
                Func<string, string, string, string[]> row = (name, category, rowParent) => columns.Select(c =>
                    c == "Item Type" ? (rowParent == null ? "Unique" : "Model") : c == "Product Name" ? name : c == "Catalog Number" ? name.ToUpperInvariant()
                    : c == "Category Id" ? category : c == "Vendor Id" ? "940001" : c == "Parent Product Id" ? rowParent : c == "Price:USD" ? "19.90"
                    : c == "Spec:Test Focal Length" ? "50 mm" : null).ToArray();
                // Three data rows: a valid product, one with category 999999, and a model row
                // whose parent is 'RowId:2'. The final query expects the model under 'Upload
                // lens', which is sheet row 2 when the header row is counted as row 1.
                byte[] template = Workbook(columns.ToArray(), row("Upload lens " + Run, "940001", null), row("Upload lens bad " + Run, "999999", null),
                    row("Upload lens model " + Run, null, "RowId:2"));

                admin.Get("/ModuleAdmin/Product/UploadProductTemplate.aspx").Upload("btnUploadFile", "fuLoadPreExcel", "lenses.xlsx", template);
                Assert.True(admin.Has("File scheduled to upload."), admin.Html);
                // The upload's task is read as the highest rapid_task id, which is the row the
                // upload above created.
                string task = Site.Sql("SELECT max(rapid_task_id) FROM rapid_task");
                // The review page is read only after the task reaches status 5.
                WaitForStatus(task, 5);

                admin.Get("/ModuleAdmin/bulkProductUpload.aspx").Click("View Product Details");
                // The review page shows the Price:USD cell as 'USD.19.90'.
                Assert.True(admin.Has("Upload lens " + Run) && admin.Has("USD.19.90") && admin.Has("Upload lens model " + Run), admin.Html);
                Assert.True(admin.Has("Exception(s) have occurred in 1 product(s) and service(s)."), admin.Html);
                // The row with the unknown category is staged anyway. Its staging id opens the
                // dialog that shows its exception text.
                string bad = Site.Sql("SELECT rapid_product_id FROM rapid_product WHERE product_name = 'Upload lens bad " + Run + "'");
                admin.InDialog("/DialogHost.aspx?pconid=160&prid=" + bad, dialog => { });
                Assert.Contains("Category id 999999 is not a category of the site.", admin.DialogHtml);

                // Saving the batch hands the same task back to the background program, so the
                // second wait is on that same task id, this time for status 3.
                admin.Submit("btnSaveBatch");
                Assert.True(admin.Has("Products will be saved."), admin.Html);
                WaitForStatus(task, 3);
                // A single concatenated row proves the saved category, the vendor price, the
                // specification value, the attached model, and that vendor 940001 is both marked
                // manufacturer and set as manufacturer_id. Every join must match for the row to
                // come back.
                Assert.Equal("940001|19.90|50 mm|Upload lens model " + Run + "|true|940001", Site.Sql(
                    "SELECT pc.category_id || '|' || pvp.price || '|' || ps.specification_value || '|' || m.model_name || '|' || pv.is_manufacturer || '|' || p.manufacturer_id " +
                    "FROM product p JOIN product_to_category pc ON " +
                    "pc.product_id = p.product_id JOIN product_vendor pv ON pv.product_id = p.product_id AND pv.vendor_id = 940001 JOIN product_vendor_price pvp ON " +
                    "pvp.product_vendor_id = pv.product_vendor_id JOIN product_specification ps ON ps.product_id = p.product_id JOIN model m ON m.product_id = p.product_id " +
                    "WHERE p.product_name = 'Upload lens " + Run + "'"));
                // The row that was staged with an exception is not saved as a product.
                Assert.Equal("0", Site.Sql("SELECT count(*) FROM product WHERE product_name = 'Upload lens bad " + Run + "'"));
            }
        }

        [Fact]
        public void AProductTemplateWithoutAMandatoryColumnIsNotTakenIn()
        {
            using (Browser admin = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                // The task count before the upload lets the last assert show that a refused file
                // schedules no task.
                string tasks = Site.Sql("SELECT count(*) FROM rapid_task");
                // The header has no Vendor Id column, and that is the column the page must report
                // as missing.
                byte[] template = Workbook(new[] { "Item Type", "Product Id", "Product Name", "Catalog Number", "Category Id" }, new[] { "Unique", null, "No vendor " + Run, "NV-1", "940001" });
                admin.Get("/ModuleAdmin/Product/UploadProductTemplate.aspx").Upload("btnUploadFile", "fuLoadPreExcel", "novendor.xlsx", template);

                Assert.True(admin.Has("Mandatory field(s) missing") && admin.Has("Vendor Id, "), admin.Html);
                Assert.Equal(tasks, Site.Sql("SELECT count(*) FROM rapid_task"));
            }
        }

        [Fact]
        public void ATemplateWhoseHeadersDoNotStartInTheFirstCellIsRefused()
        {
            using (Browser admin = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                // A null first header leaves cell A1 empty, so the headers begin in the second
                // column.
                byte[] template = Workbook(new[] { null, "Item Type", "Product Name" }, new[] { null, "Unique", "Shifted " + Run });
                admin.Get("/ModuleAdmin/Product/ProductTemplateCreation.aspx").Upload("btnUploadFile", "fuLoadPreExcel", "shifted.xlsx", template);

                Assert.True(admin.Has("Mandatory Field(s) missing from the excel"), admin.Html);
            }
        }

        [Fact]
        public void ASponsoredProductsFileGivesTheVendorsProductsTheirRankAndRefusesABadSearchRank()
        {
            using (Browser admin = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                // Inserts the product straight into the demo site's table and gets its id back
                // through RETURNING.
                string product = Site.Sql("INSERT INTO product (site_id, product_name, catalog_number) SELECT site_id, 'Sponsored lens " + Run + "', 'SP-" + Run + "' FROM site " +
                    "WHERE site_name = 'EvlaRix Demo' RETURNING product_id");
                Site.Sql("INSERT INTO product_vendor (product_id, vendor_id) VALUES (" + product + ", 940002)");
                // Six header columns, while the rows below give only four values, so the start and
                // end date cells stay empty.
                string[] header = { "Product Id", "Catalog Number", "Featured Status", "Search Rank", "Start Date", "End Date" };
                // Extra form fields posted with the file, as five name/value pairs.
                string[] defaults = { "defaultStartDate", "1", "defaultEndDate", "4", "defaultFeaturedStatus", "0", "defaultSearchRank", "10", "uploadType", "1" };

                // The first file names the product by id and gives search rank 600, which the page
                // refuses. No sponsored_product row is written.
                admin.Get("/ModuleAdmin/Product/SponsoredProductBulkUpdate.aspx?vid=940002")
                    .Upload("btnProcessExcel", "productExcelUpload", "sponsored.xlsx", Workbook(header, new[] { product, null, "3", "600" }), defaults);
                Assert.True(admin.Has("The search rank value is invalid."), admin.Html);
                Assert.Equal("0", Site.Sql("SELECT count(*) FROM sponsored_product WHERE product_id = " + product));

                // The second file names the product only by catalog number and gives search rank
                // 120.5. The page finds exactly one product.
                admin.Get("/ModuleAdmin/Product/SponsoredProductBulkUpdate.aspx?vid=940002")
                    .Upload("btnProcessExcel", "productExcelUpload", "sponsored.xlsx", Workbook(header, new[] { null, "SP-" + Run, "3", "120.5" }), defaults);
                Assert.True(admin.Has("Number of products found in the database</td><td>1"), admin.Html);
                admin.Submit("confirmToProduction");
                Assert.True(admin.Has(product + "</td><td>Updated"), admin.Html);
                // After confirmation, the Featured Status 3 and the search rank 120.5 are stored
                // on the product row itself.
                Assert.Equal("3|120.5", Site.Sql("SELECT rank || '|' || search_rank FROM product WHERE product_id = " + product));
            }
        }

        /// <summary>
        /// An .xlsx workbook of one sheet: the header row, then the rows (a null cell stays empty).
        /// </summary>
        private static byte[] Workbook(string[] header, params string[][] rows)
        {
            XSSFWorkbook workbook = new XSSFWorkbook();
            NPOI.SS.UserModel.ISheet sheet = workbook.CreateSheet("Products");
            // The header goes first and each row follows it, every array becoming the next sheet
            // row.
            foreach (string[] values in new[] { header }.Concat(rows))
            {
                // PhysicalNumberOfRows counts the rows created so far, so rows go 0, 1, 2 with no
                // gap: the header lands at 0 and the first data row at 1.
                NPOI.SS.UserModel.IRow sheetRow = sheet.CreateRow(sheet.PhysicalNumberOfRows);
                for (int c = 0; c < values.Length; c++)
                {
                    // A null value creates no cell at all, so the spreadsheet shows that position
                    // as empty.
                    if (values[c] != null)
                    {
                        sheetRow.CreateCell(c).SetCellValue(values[c]);
                    }
                }
            }

            using (MemoryStream stream = new MemoryStream())
            {
                // Writes the whole workbook into the stream. ToArray then copies the bytes out
                // before the stream is disposed.
                workbook.Write(stream);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Waits (up to a minute) for the background program to bring the Rapid task to the status (TaskStatus).
        /// </summary>
        private static void WaitForStatus(string task, int status)
        {
            // Up to 120 checks, 500 ms apart, which is about a minute. The loop stops early once
            // the status text equals the number's text, since Site.Sql returns strings.
            for (int i = 0; i < 120 && Site.Sql("SELECT status FROM rapid_task WHERE rapid_task_id = " + task) != status.ToString(); i++)
            {
                Thread.Sleep(500);
            }

            // Reads the status once more so that a timeout fails with both the expected and the
            // actual status.
            Assert.Equal(status.ToString(), Site.Sql("SELECT status FROM rapid_task WHERE rapid_task_id = " + task));
        }
    }
}
