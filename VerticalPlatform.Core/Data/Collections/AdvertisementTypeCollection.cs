using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of AdvertisementType entities.
    /// </summary>
    public class AdvertisementTypeCollection : List<AdvertisementType>
    {
    }
}
