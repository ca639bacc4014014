using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A specification of a content (a vendor's: table vendor_specification): its value under a specification type, with where it is shown (SpecificationDisplayOptions).
    /// </summary>
    [Serializable]
    public class Specification
    {
        public int Id { get; set; }

        public ContentType ContentType { get; set; }

        public int ContentId { get; set; }

        public int SpecificationTypeId { get; set; }

        public string SpecificationValue { get; set; }

        public int DisplayOptions { get; set; }

        public bool Enabled { get; set; }
    }
}
