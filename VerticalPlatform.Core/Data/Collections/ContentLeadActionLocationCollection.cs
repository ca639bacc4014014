using System;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of ContentLeadActionLocation entities.
    /// </summary>
    [Serializable]
    public class ContentLeadActionLocationCollection : EntityCollection<ContentLeadActionLocation>
    {
    }
}
