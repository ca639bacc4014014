using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.CompositeEntities
{
    /// <summary>
    /// A category's specification type, or a vendor's specification, with the type itself.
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
