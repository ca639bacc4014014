using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of AdvertisementSlot entities.
    /// </summary>
    public class AdvertisementSlotCollection : List<AdvertisementSlot>
    {
    }
}
