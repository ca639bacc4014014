using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A vendor's advertisement of a type, linking to a URL, shown from StartDate until EndDate or the impression target (table advertisement_slot).
    /// </summary>
    public class AdvertisementSlot
    {
        public int Id { get; set; }

        public int AdvertisementTypeId { get; set; }

        public int VendorId { get; set; }

        public int UrlId { get; set; }

        public string Description { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime? EndDate { get; set; }

        public int? ImpressionTarget { get; set; }

        public bool Enabled { get; set; }
    }
}
