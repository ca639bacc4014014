using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of FixedGuidedBrowse entities.
    /// </summary>
    public class FixedGuidedBrowseCollection : List<FixedGuidedBrowse>
    {
    }
}
