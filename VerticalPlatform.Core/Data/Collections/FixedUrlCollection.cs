using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of FixedUrl entities.
    /// </summary>
    public class FixedUrlCollection : List<FixedUrl>
    {
    }
}
