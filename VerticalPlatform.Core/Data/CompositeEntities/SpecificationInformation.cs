using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.CompositeEntities
{
    /// <summary>
    /// A category's specification type with the type itself; for a product, a model or a vendor, its specification value with the type.
    /// </summary>
    public class SpecificationInformation
    {
        public SpecificationType SpecificationType { get; set; }

        public CategorySpecificationType CategorySpecificationType { get; set; }

        /// <summary>
        /// A content's (a vendor's) specification of the type.
        /// </summary>
        public Specification Specification { get; set; }
    }
}
