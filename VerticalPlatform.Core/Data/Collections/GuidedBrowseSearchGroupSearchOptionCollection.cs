using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of GuidedBrowseSearchGroupSearchOption entities.
    /// </summary>
    public class GuidedBrowseSearchGroupSearchOptionCollection : List<GuidedBrowseSearchGroupSearchOption>
    {
    }
}
