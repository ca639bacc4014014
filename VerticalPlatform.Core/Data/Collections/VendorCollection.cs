using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of Vendor entities.
    /// </summary>
    public class VendorCollection : EntityCollection<Vendor>
    {
    }
}
