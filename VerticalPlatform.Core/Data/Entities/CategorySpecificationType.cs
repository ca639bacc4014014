/*
 * Holds one row that links a specification type to a category, with its display settings, as
 * settable properties.
 */
namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A specification type given to a category (table category_specification_type).
    /// </summary>
    public class CategorySpecificationType
    {
        public int Id { get; set; }

        public int CategoryId { get; set; }

        public int SpecificationTypeId { get; set; }

        public bool Enabled { get; set; }

        public int SortOrder { get; set; }

        /// <summary>
        /// ShowInMatrix and ShowInHorizontalMatrix are separate booleans, so either, both or
        /// neither can be set.
        /// </summary>
        public bool ShowInMatrix { get; set; }

        public string DisplayName { get; set; }

        public int SpecDisplayLength { get; set; }

        public double CssWidth { get; set; }

        public bool ShowInHorizontalMatrix { get; set; }
    }
}
