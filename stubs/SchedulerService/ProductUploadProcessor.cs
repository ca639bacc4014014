// Stand-in for the platform's background program's product upload consumer (a separate program, not to be had). It takes
// the messages that the upload pages queue in table message_queue (MessagingService): ProductStagingUpload stages the rows of
// a Rapid task's uploaded product template (a file of the upload folder named as the task) for review, ProductProductionUpload
// saves the task's valid staged rows to the products. The task's status tells the pages how far it is (TaskStatus).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Web.Script.Serialization;
using NPOI.SS.UserModel;
using Npgsql;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.SchedulerService
{
    /// <summary>
    /// Polls message_queue and deletes the oldest staging or saving message that no other session
    /// has locked, then runs that task on the same connection. Staging runs only for a NewTask. It
    /// reads the first sheet of the task's file, matches header texts case-insensitively and stops
    /// at the first row with no Item Type. Products are staged before models, so that a model can
    /// find its product by RowId, and each row is stored as Valid or Exception with its reasons.
    /// Saving runs only for ReadyToExecute and writes the valid products, those with no parent row
    /// first, then the valid models. A thrown error rolls back the transaction and sets an error
    /// status.
    /// </summary>
    internal class ProductUploadProcessor
    {
        private readonly string _connectionString;
        private readonly string _uploadFolder;

        public ProductUploadProcessor(string connectionString, string uploadFolder)
        {
            _connectionString = connectionString;
            _uploadFolder = uploadFolder;
        }

        /// <summary>
        /// Takes the upload messages one by one, looking for new ones every second.
        /// </summary>
        public void Run()
        {
            while (true)
            {
                try
                {
                    if (!this.TakeMessage())
                    {
                        Thread.Sleep(1000);
                    }
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(ex);
                    Thread.Sleep(1000);
                }
            }
        }

        private bool TakeMessage()
        {
            using (NpgsqlConnection connection = this.Open())
            using (NpgsqlCommand command = new NpgsqlCommand(
                "DELETE FROM message_queue WHERE message_queue_id = (SELECT message_queue_id FROM message_queue WHERE message_type IN " +
                "('ProductStagingUpload', 'ProductProductionUpload') ORDER BY message_queue_id LIMIT 1 FOR UPDATE SKIP LOCKED) RETURNING message_type, body",
                connection))
            using (NpgsqlDataReader reader = command.ExecuteReader())
            {
                if (!reader.Read())
                {
                    return false;
                }

                string type = reader.GetString(0);
                int taskId = Convert.ToInt32(new JavaScriptSerializer().Deserialize<Dictionary<string, object>>(reader.GetString(1))["TaskId"], CultureInfo.InvariantCulture);
                reader.Close();
                if (type == "ProductStagingUpload")
                {
                    this.Stage(connection, taskId);
                }
                else
                {
                    this.Save(connection, taskId);
                }

                return true;
            }
        }

        /// <summary>
        /// Stages the rows of the task's file: a row a staged product (or model, for a Model row), with the exceptions that keep it
        /// from being saved (values missing or unknown), its prices (Price:currency columns) and specifications (Spec:type columns).
        /// </summary>
        private void Stage(NpgsqlConnection connection, int taskId)
        {
            object[] task = Row(connection, "SELECT task_name, site_id FROM rapid_task WHERE rapid_task_id = @p0 AND status = @p1", taskId, (int)TaskStatus.NewTask);
            if (task == null)
            {
                return;
            }

            SetStatus(connection, taskId, TaskStatus.ExecutionInProgress);
            int siteId = (int)task[1];
            try
            {
                using (NpgsqlTransaction transaction = connection.BeginTransaction())
                {
                    using (FileStream stream = System.IO.File.OpenRead(Path.Combine(_uploadFolder, (string)task[0])))
                    {
                        ISheet sheet = WorkbookFactory.Create(stream).GetSheetAt(0);
                        DataFormatter formatter = new DataFormatter();
                        IRow header = sheet.GetRow(0);
                        Dictionary<string, int> columns = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
                        for (int c = 0; c < header.LastCellNum; c++)
                        {
                            columns[formatter.FormatCellValue(header.GetCell(c)).Trim()] = c;
                        }

                        List<int> modelRows = new List<int>();
                        for (int r = 1; r <= sheet.LastRowNum; r++)
                        {
                            Func<string, string> value = name => Cell(sheet, formatter, r, columns, name);
                            if (value("Item Type").Length == 0)
                            {
                                break;
                            }

                            if (string.Equals(value("Item Type"), ProductType.Model.ToString(), StringComparison.OrdinalIgnoreCase))
                            {
                                modelRows.Add(r);
                            }
                            else
                            {
                                this.StageProduct(connection, taskId, siteId, r, value, columns);
                            }
                        }

                        foreach (int r in modelRows)
                        {
                            this.StageModel(connection, taskId, siteId, r, name => Cell(sheet, formatter, r, columns, name), columns);
                        }
                    }

                    transaction.Commit();
                }

                SetStatus(connection, taskId, TaskStatus.ReadyToSave);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex);
                SetStatus(connection, taskId, TaskStatus.ExecutionError);
            }
        }

        private void StageProduct(NpgsqlConnection connection, int taskId, int siteId, int r, Func<string, string> value, Dictionary<string, int> columns)
        {
            List<string> exceptions = new List<string>();
            int? productId = Id(value("Product Id"), "Product Id", exceptions);
            if (productId.HasValue && Row(connection, "SELECT 1 FROM product WHERE product_id = @p0 AND site_id = @p1", productId.Value, siteId) == null)
            {
                exceptions.Add("Product id " + productId + " is not a product of the site.");
            }

            if (value("Product Name").Length == 0)
            {
                exceptions.Add("Product Name is required.");
            }

            bool service = string.Equals(value("Item Type"), ProductType.Service.ToString(), StringComparison.OrdinalIgnoreCase);
            int? vendorId = Id(value("Vendor Id"), "Vendor Id", exceptions);
            if (vendorId.HasValue ? Row(connection, "SELECT 1 FROM vendor WHERE vendor_id = @p0 AND site_id = @p1", vendorId.Value, siteId) == null : !service)
            {
                exceptions.Add("Vendor Id is required: a vendor of the site.");
            }

            List<int> categoryIds = new List<int>();
            foreach (string cell in Values(value("Category Id")))
            {
                int? categoryId = Id(cell, "Category Id", exceptions);
                if (categoryId.HasValue && Row(connection, "SELECT 1 FROM category WHERE category_id = @p0 AND site_id = @p1", categoryId.Value, siteId) == null)
                {
                    exceptions.Add("Category id " + categoryId + " is not a category of the site.");
                }
                else if (categoryId.HasValue)
                {
                    categoryIds.Add(categoryId.Value);
                }
            }

            if (value("Category Id").Length == 0)
            {
                exceptions.Add("Category Id is required.");
            }

            List<int> groupIds = new List<int>();
            foreach (string title in Values(value("Compression Group")))
            {
                object[] group = Row(connection, "SELECT product_compression_group_id FROM product_compression_group WHERE site_id = @p0 AND group_title = @p1", siteId, title);
                if (group == null)
                {
                    exceptions.Add("Compression group " + title + " is not a group of the site.");
                }
                else
                {
                    groupIds.Add((int)group[0]);
                }
            }

            string parent = value("Parent Product Id");
            int? parentRowId = parent.StartsWith("RowId:", StringComparison.OrdinalIgnoreCase) ? Id(parent.Substring(6), "Parent Product Id", exceptions) : null;
            int? parentProductId = parentRowId.HasValue ? null : Id(parent, "Parent Product Id", exceptions);
            Dictionary<int, decimal> prices = new Dictionary<int, decimal>();
            foreach (string column in columns.Keys.Where(c => c.StartsWith("Price:", StringComparison.OrdinalIgnoreCase) && value(c).Length > 0))
            {
                object[] currency = Row(connection, "SELECT currency_id FROM currency WHERE lower(international_symbol) = lower(@p0) ORDER BY currency_id", column.Substring(6).Trim());
                decimal price;
                if (currency == null || !decimal.TryParse(value(column), NumberStyles.Number, CultureInfo.InvariantCulture, out price))
                {
                    exceptions.Add(column + " " + value(column) + " is not a price in a currency of the platform.");
                }
                else
                {
                    prices[(int)currency[0]] = price;
                }
            }

            bool enabled;
            if (!bool.TryParse(value("Enabled"), out enabled))
            {
                enabled = true;
            }

            int id = (int)Row(
                connection,
                "INSERT INTO rapid_product (rapid_task_id, source_row_id, row_status, item_type, product_id, product_name, catalog_number, vendor_id, parent_product_id, " +
                "parent_row_id, parent_product_name, enabled, category_ids, compression_group_ids, url, exceptions) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, " +
                "@p9, @p10, @p11, @p12, @p13, @p14, @p15) RETURNING rapid_product_id",
                taskId, r + 1, (int)(exceptions.Count == 0 ? RowStatus.Valid : RowStatus.Exception), value("Item Type"), productId, value("Product Name"), value("Catalog Number"),
                vendorId ?? 0, parentProductId, parentRowId, value("Parent Product Name"), enabled, categoryIds.ToArray(), groupIds.ToArray(), value("Url"), exceptions.ToArray())[0];
            foreach (KeyValuePair<int, decimal> price in prices)
            {
                Row(connection, "INSERT INTO rapid_product_price (rapid_product_id, currency_id, price) VALUES (@p0, @p1, @p2) RETURNING 1", id, price.Key, price.Value);
            }

            StageSpecifications(connection, siteId, id, RapidItemType.Product, value, columns);
        }

        private void StageModel(NpgsqlConnection connection, int taskId, int siteId, int r, Func<string, string> value, Dictionary<string, int> columns)
        {
            string parent = value("Parent Product Id");
            List<string> exceptions = new List<string>();
            int? parentRowId = parent.StartsWith("RowId:", StringComparison.OrdinalIgnoreCase) ? Id(parent.Substring(6), "Parent Product Id", exceptions) : null;
            object[] product = parentRowId.HasValue
                ? Row(connection, "SELECT rapid_product_id FROM rapid_product WHERE rapid_task_id = @p0 AND source_row_id = @p1", taskId, parentRowId.Value)
                : null;
            if (product == null)
            {
                exceptions.Add("Parent Product Id is required: RowId: and the row of a product of the file.");
            }

            if (value("Product Name").Length == 0)
            {
                exceptions.Add("Product Name (the model's name) is required.");
            }

            bool enabled;
            if (!bool.TryParse(value("Enabled"), out enabled))
            {
                enabled = true;
            }

            int id = (int)Row(
                connection,
                "INSERT INTO rapid_model (rapid_task_id, source_row_id, row_status, rapid_product_id, model_name, catalog_number, enabled) " +
                "VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6) RETURNING rapid_model_id",
                taskId, r + 1, (int)(exceptions.Count == 0 ? RowStatus.Valid : RowStatus.Exception), product == null ? null : product[0], value("Product Name"),
                value("Catalog Number"), enabled)[0];
            StageSpecifications(connection, siteId, id, RapidItemType.Model, value, columns);
        }

        private static void StageSpecifications(NpgsqlConnection connection, int siteId, int contentId, RapidItemType itemType, Func<string, string> value, Dictionary<string, int> columns)
        {
            foreach (string column in columns.Keys.Where(c => c.StartsWith("Spec:", StringComparison.OrdinalIgnoreCase) && value(c).Length > 0))
            {
                Row(connection, "INSERT INTO rapid_specification (content_id, item_type, specification_type_id, specification_value) SELECT @p0, @p1, specification_type_id, @p2 " +
                    "FROM specification_type WHERE site_id = @p3 AND lower(spec_type) = lower(@p4) ORDER BY specification_type_id LIMIT 1 RETURNING rapid_specification_id",
                    contentId, (int)itemType, value(column), siteId, column.Substring(5).Trim());
            }
        }

        /// <summary>
        /// Saves the task's valid staged products (new ones, or the products of their ids) with their vendor, categories, compression
        /// groups, prices, specifications and parent, then its valid models; the saved rows are marked Saved.
        /// </summary>
        private void Save(NpgsqlConnection connection, int taskId)
        {
            object[] task = Row(connection, "SELECT site_id, is_manufacturer FROM rapid_task WHERE rapid_task_id = @p0 AND status = @p1", taskId, (int)TaskStatus.ReadyToExecute);
            if (task == null)
            {
                return;
            }

            SetStatus(connection, taskId, TaskStatus.FinalProcessingInProgress);
            try
            {
                using (NpgsqlTransaction transaction = connection.BeginTransaction())
                {
                    foreach (object[] p in Rows(
                        connection,
                        "SELECT rapid_product_id, product_id, item_type, product_name, catalog_number, enabled, url, vendor_id, category_ids, compression_group_ids, " +
                        "parent_product_id, parent_row_id FROM rapid_product WHERE rapid_task_id = @p0 AND row_status = @p1 ORDER BY parent_row_id IS NOT NULL, source_row_id",
                        taskId, (int)RowStatus.Valid))
                    {
                        ProductType type;
                        int productType = (int)(Enum.TryParse((string)p[2], true, out type) ? type : ProductType.Unique);
                        int productId = p[1] == null
                            ? (int)Row(connection, "INSERT INTO product (site_id, product_name, catalog_number, enabled, url, product_type_id) VALUES (@p0, @p1, @p2, @p3, @p4, @p5) " +
                                "RETURNING product_id", task[0], p[3], p[4], p[5], p[6], productType)[0]
                            : (int)Row(connection, "UPDATE product SET product_name = @p1, catalog_number = @p2, enabled = @p3, url = @p4, product_type_id = @p5, " +
                                "modified = now() AT TIME ZONE 'utc' WHERE product_id = @p0 RETURNING product_id", p[1], p[3], p[4], p[5], p[6], productType)[0];
                        if ((int)p[7] > 0)
                        {
                            int productVendorId = (int)Row(connection, "INSERT INTO product_vendor (product_id, vendor_id, is_manufacturer, is_seller) VALUES (@p0, @p1, @p2, NOT @p2) " +
                                "ON CONFLICT (product_id, vendor_id) DO UPDATE SET enabled = TRUE, is_manufacturer = @p2, is_seller = NOT @p2 RETURNING product_vendor_id; " +
                                "UPDATE product SET manufacturer_id = @p1 WHERE product_id = @p0 AND @p2", productId, p[7], task[1])[0];
                            Row(connection, "DELETE FROM product_vendor_price WHERE product_vendor_id = @p0 AND currency_id IN (SELECT currency_id FROM rapid_product_price " +
                                "WHERE rapid_product_id = @p1) RETURNING 1; INSERT INTO product_vendor_price (product_vendor_id, price, currency_id) SELECT @p0, price, currency_id " +
                                "FROM rapid_product_price WHERE rapid_product_id = @p1 RETURNING 1", productVendorId, p[0]);
                        }

                        Row(connection, "INSERT INTO product_to_category (product_id, category_id) SELECT @p0, unnest(@p1::int[]) ON CONFLICT (product_id, category_id) DO NOTHING " +
                            "RETURNING 1; INSERT INTO product_compression_group_to_product (product_compression_group_id, product_id) SELECT unnest(@p2::int[]), @p0 " +
                            "ON CONFLICT (product_compression_group_id, product_id) DO NOTHING RETURNING 1", productId, p[8], p[9]);
                        Row(connection, "INSERT INTO product_specification (product_id, specification_type_id, specification_value) SELECT @p0, specification_type_id, " +
                            "specification_value FROM rapid_specification WHERE content_id = @p1 AND item_type = @p2 ON CONFLICT (product_id, specification_type_id) " +
                            "DO UPDATE SET specification_value = EXCLUDED.specification_value RETURNING 1", productId, p[0], (int)RapidItemType.Product);
                        object parentId = p[10] ?? Row(connection, "SELECT product_id FROM rapid_product WHERE rapid_task_id = @p0 AND source_row_id = @p1", taskId, p[11] ?? 0)?[0];
                        if (parentId != null)
                        {
                            Row(connection, "INSERT INTO product_to_product (parent_product_id, product_id) VALUES (@p0, @p1) ON CONFLICT (parent_product_id, product_id) " +
                                "DO NOTHING RETURNING 1", parentId, productId);
                        }

                        Row(connection, "UPDATE rapid_product SET product_id = @p1, row_status = @p2 WHERE rapid_product_id = @p0 RETURNING 1", p[0], productId, (int)RowStatus.Saved);
                    }

                    foreach (object[] m in Rows(
                        connection,
                        "SELECT m.rapid_model_id, p.product_id, m.model_name, m.catalog_number, m.enabled FROM rapid_model m JOIN rapid_product p ON " +
                        "p.rapid_product_id = m.rapid_product_id WHERE m.rapid_task_id = @p0 AND m.row_status = @p1 AND p.product_id IS NOT NULL ORDER BY m.source_row_id",
                        taskId, (int)RowStatus.Valid))
                    {
                        int modelId = (int)Row(connection, "INSERT INTO model (product_id, model_name, catalog_number, enabled) VALUES (@p0, @p1, @p2, @p3) RETURNING model_id",
                            m[1], m[2], m[3], m[4])[0];
                        Row(connection, "INSERT INTO model_specification (model_id, specification_type_id, specification_value) SELECT @p0, specification_type_id, " +
                            "specification_value FROM rapid_specification WHERE content_id = @p1 AND item_type = @p2 RETURNING 1; UPDATE rapid_model SET row_status = @p3 " +
                            "WHERE rapid_model_id = @p1 RETURNING 1", modelId, m[0], (int)RapidItemType.Model, (int)RowStatus.Saved);
                    }

                    transaction.Commit();
                }

                SetStatus(connection, taskId, TaskStatus.ProductsSaved);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex);
                SetStatus(connection, taskId, TaskStatus.SaveError);
            }
        }

        private NpgsqlConnection Open()
        {
            NpgsqlConnection connection = new NpgsqlConnection(_connectionString);
            connection.Open();
            return connection;
        }

        private static void SetStatus(NpgsqlConnection connection, int taskId, TaskStatus status)
        {
            Row(connection, "UPDATE rapid_task SET status = @p1 WHERE rapid_task_id = @p0 RETURNING 1", taskId, (int)status);
        }

        /// <summary>
        /// The cell's text under the column of that name (empty when the sheet has no such column).
        /// </summary>
        private static string Cell(ISheet sheet, DataFormatter formatter, int row, Dictionary<string, int> columns, string name)
        {
            int column;
            return columns.TryGetValue(name, out column) ? formatter.FormatCellValue(sheet.GetRow(row)?.GetCell(column)).Trim() : string.Empty;
        }

        /// <summary>
        /// The values of a cell of several, separated by commas.
        /// </summary>
        private static IEnumerable<string> Values(string cell)
        {
            return cell.Split(',').Select(v => v.Trim()).Where(v => v.Length > 0);
        }

        /// <summary>
        /// The id in a cell (null when empty); a cell that is not a number adds an exception.
        /// </summary>
        private static int? Id(string cell, string column, List<string> exceptions)
        {
            int id;
            if (cell.Trim().Length == 0)
            {
                return null;
            }

            if (!int.TryParse(cell.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out id))
            {
                exceptions.Add(column + " " + cell + " is not a number.");
                return null;
            }

            return id;
        }

        /// <summary>
        /// The first row of the statement (its parameters @p0, @p1, ...), or null.
        /// </summary>
        private static object[] Row(NpgsqlConnection connection, string sql, params object[] args)
        {
            return Rows(connection, sql, args).FirstOrDefault();
        }

        private static List<object[]> Rows(NpgsqlConnection connection, string sql, params object[] args)
        {
            using (NpgsqlCommand command = new NpgsqlCommand(sql, connection))
            {
                for (int i = 0; i < args.Length; i++)
                {
                    command.Parameters.AddWithValue("p" + i, args[i] ?? DBNull.Value);
                }

                List<object[]> rows = new List<object[]>();
                using (NpgsqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        object[] row = new object[reader.FieldCount];
                        reader.GetValues(row);
                        rows.Add(row.Select(v => v == DBNull.Value ? null : v).ToArray());
                    }
                }

                return rows;
            }
        }

        /// <summary>
        /// What a staged specification belongs to (rapid_specification.item_type, as VP.Rapid's RapidSchemaItemType).
        /// </summary>
        private enum RapidItemType
        {
            Product = 1,
            Model = 2
        }
    }
}
