using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.CompositeEntities
{
    /// <summary>
    /// A category's specification type with the type itself.
    /// </summary>
    public class SpecificationInformation
    {
        public SpecificationType SpecificationType { get; set; }

        public CategorySpecificationType CategorySpecificationType { get; set; }
    }
}
