using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// The currency of a vendor's prices in a location (table vendor_currency_location).
    /// </summary>
    [Serializable]
    public class VendorCurrencyLocation
    {
        public int Id { get; set; }

        public int VendorId { get; set; }

        public LocationType LocationType { get; set; }

        public int LocationId { get; set; }

        public int CurrencyId { get; set; }

        public bool Enabled { get; set; }
    }
}
