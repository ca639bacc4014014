using System;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of VendorCurrencyLocation entities.
    /// </summary>
    [Serializable]
    public class VendorCurrencyLocationCollection : EntityCollection<VendorCurrencyLocation>
    {
    }
}
