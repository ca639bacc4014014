using System;

namespace VP.Rapid.Domain.Products
{
    /// <summary>
    /// A model row of an uploaded product sheet (table rapid_model), of the staged product above it (RapidProductId).
    /// </summary>
    [Serializable]
    public class Model
    {
        public int Id { get; set; }

        public int TaskId { get; set; }

        public int SourceRowId { get; set; }

        public int RowStatus { get; set; }

        public int? RapidProductId { get; set; }

        public string ModelName { get; set; }

        public string CatalogNumber { get; set; }

        public bool Enabled { get; set; }
    }
}
