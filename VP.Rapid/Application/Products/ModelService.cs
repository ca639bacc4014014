/*
 * Turns rows of rapid_model into Model objects for the RapidRepository base class. This class
 * supplies the SELECT text, a map from property names to columns and a per-row reader. Retrieve
 * and Count, which IModelService requires, come from the base class.
 */
using System.Collections.Generic;
using System.Data;
using VerticalPlatform.Core.Data;
using VP.Rapid.Domain.Products;

namespace VP.Rapid.Application.Products
{
    /// <summary>
    /// Reads the staged models (table rapid_model).
    /// </summary>
    public class ModelService : RapidRepository<Model>, IModelService
    {
        protected override string Select
        {
            get { return "SELECT rapid_model_id, rapid_task_id, source_row_id, row_status, rapid_product_id, model_name, catalog_number, enabled FROM rapid_model"; }
        }

        /// <summary>
        /// Pairs property names with their columns. SourceRowId, ModelName, CatalogNumber and
        /// Enabled have no entry here.
        /// </summary>
        protected override IDictionary<string, string> Columns { get; } = new Dictionary<string, string>
        {
            { "Id", "rapid_model_id" },
            { "TaskId", "rapid_task_id" },
            { "RowStatus", "row_status" },
            { "RapidProductId", "rapid_product_id" }
        };

        /// <summary>
        /// RapidProductId is read as nullable, so a model row with no staged product gets null
        /// rather than 0. The int and bool columns are read as non-nullable.
        /// </summary>
        protected override Model Read(IDataRecord record)
        {
            return new Model
            {
                Id = record.Get<int>("rapid_model_id"),
                TaskId = record.Get<int>("rapid_task_id"),
                SourceRowId = record.Get<int>("source_row_id"),
                RowStatus = record.Get<int>("row_status"),
                RapidProductId = record.Get<int?>("rapid_product_id"),
                ModelName = record.Get<string>("model_name"),
                CatalogNumber = record.Get<string>("catalog_number"),
                Enabled = record.Get<bool>("enabled")
            };
        }
    }
}
