using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.CompositeEntities
{
    /// <summary>
    /// A category's specification type with the type itself; for a product or a model, its specification value with the type.
    /// </summary>
    public class SpecificationInformation
    {
        public SpecificationType SpecificationType { get; set; }

        public CategorySpecificationType CategorySpecificationType { get; set; }

        public Specification Specification { get; set; }
    }
}
