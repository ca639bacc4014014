using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.CompositeEntities
{
    /// <summary>
    /// A vanity URL with the count of the visits that the public site logged for it.
    /// </summary>
    public class VanityInformation
    {
        public VanityUrl VanityUrl { get; set; }

        public int TotalViews { get; set; }
    }
}
