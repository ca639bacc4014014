using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A form field of a site (table field).
    /// </summary>
    [Serializable]
    public class Field
    {
        public int Id { get; set; }

        public string FieldText { get; set; }

        public int SiteId { get; set; }

        public FieldType FieldType { get; set; }

        public bool Enabled { get; set; }
    }
}
