using System;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of ContentLocation entities.
    /// </summary>
    [Serializable]
    public class ContentLocationCollection : EntityCollection<ContentLocation>
    {
    }
}
