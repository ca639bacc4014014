using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A field of a form or of a site (table field).
    /// </summary>
    [Serializable]
    public class Field
    {
        public int Id { get; set; }

        public int SiteId { get; set; }

        public string FieldName { get; set; }

        public FieldType FieldType { get; set; }

        public bool Enabled { get; set; }
    }
}
