using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of ContentLocation entities.
    /// </summary>
    public class ContentLocationCollection : List<ContentLocation>
    {
    }
}
