using System;

namespace VerticalPlatform.Core.Data.CompositeEntities
{
    /// <summary>
    /// The counts that a vendor's sponsored products file is checked with before it is applied.
    /// </summary>
    [Serializable]
    public class SponsoredBulkUpdateSummary
    {
        public int ProductsFound { get; set; }

        public int DisabledProducts { get; set; }

        public int CurrentlyFeatured { get; set; }

        public int InternalDuplicates { get; set; }

        public int ExternalDuplicates { get; set; }
    }
}
