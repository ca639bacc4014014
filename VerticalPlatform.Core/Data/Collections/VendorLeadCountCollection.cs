using System;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of VendorLeadCounts entities.
    /// </summary>
    [Serializable]
    public class VendorLeadCountCollection : EntityCollection<VendorLeadCounts>
    {
    }
}
