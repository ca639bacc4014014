/*
 * Carries one specification type of a site as plain settable properties, with no behaviour of its
 * own.
 */
namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A specification type of a site (table specification_type).
    /// </summary>
    public class SpecificationType
    {
        /// <summary>
        /// Specification and UploadedProductSpecification rows refer to a type by this value
        /// through their SpecificationTypeId.
        /// </summary>
        public int Id { get; set; }

        public int SiteId { get; set; }

        public string SpecType { get; set; }

        public bool Enabled { get; set; }

        public string ValidationExpression { get; set; }

        public bool SearchEnabled { get; set; }

        public bool IsVisible { get; set; }

        public bool IsExpandedView { get; set; }

        public bool DisplayEmpty { get; set; }

        public bool AutoTruncateElasticSearch { get; set; }
    }
}
