using System;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of AdminUserToVendor entities.
    /// </summary>
    [Serializable]
    public class AdminUserToVendorCollection : EntityCollection<AdminUserToVendor>
    {
    }
}
