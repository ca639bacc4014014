using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// An option of a field (table field_option).
    /// </summary>
    [Serializable]
    public class FieldOption
    {
        public int Id { get; set; }

        public int FieldId { get; set; }

        public string FieldOptionValue { get; set; }

        /// <summary>
        /// SortOrder orders an option among its field's options; ties are not resolved here.
        /// </summary>
        public int SortOrder { get; set; }

        public bool Enabled { get; set; }
    }
}
