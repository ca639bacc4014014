/*
 * Pairs a region, null until set, with its locations. The constructor creates RegionLocations, and
 * its private setter stops outside code from replacing it or setting it to null.
 */
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.CompositeEntities
{
    /// <summary>
    /// A region with its countries or states.
    /// </summary>
    public class RegionInformation
    {
        public RegionInformation()
        {
            this.RegionLocations = new RegionLocationCollection();
        }

        public Region Region { get; set; }

        public RegionLocationCollection RegionLocations { get; private set; }
    }
}
