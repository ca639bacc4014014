using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A specification value of a product (table product_specification), of a model (model_specification) or of a vendor (vendor_specification); DisplayOptions holds SpecificationDisplayOption flags.
    /// </summary>
    [Serializable]
    public class Specification
    {
        public int Id { get; set; }

        public ContentType ContentType { get; set; }

        public int ContentId { get; set; }

        public int SpecificationTypeId { get; set; }

        public string SpecificationValue { get; set; }

        public bool Enabled { get; set; }

        public int DisplayOptions { get; set; }

        public int SortOrder { get; set; }
    }
}
