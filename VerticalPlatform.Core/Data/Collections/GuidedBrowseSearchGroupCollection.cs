using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of GuidedBrowseSearchGroup entities.
    /// </summary>
    public class GuidedBrowseSearchGroupCollection : List<GuidedBrowseSearchGroup>
    {
    }
}
