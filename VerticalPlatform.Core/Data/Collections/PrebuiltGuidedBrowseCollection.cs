using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of PrebuiltGuidedBrowse entities.
    /// </summary>
    public class PrebuiltGuidedBrowseCollection : List<PrebuiltGuidedBrowse>
    {
    }
}
