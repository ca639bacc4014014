using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A specification of a staged product of an uploaded product template (table rapid_specification), with its type's name.
    /// </summary>
    [Serializable]
    public class UploadedProductSpecification
    {
        public int Id { get; set; }

        public int UploadedProductId { get; set; }

        public int SpecificationTypeId { get; set; }

        public string SpecificationType { get; set; }

        public string SpecificationValue { get; set; }
    }
}
