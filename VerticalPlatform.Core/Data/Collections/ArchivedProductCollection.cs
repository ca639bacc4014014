using System;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of ArchivedProduct entities.
    /// </summary>
    [Serializable]
    public class ArchivedProductCollection : EntityCollection<ArchivedProduct>
    {
    }
}
