using System.Collections.Generic;
using VerticalPlatform.Core.Data.CompositeEntities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of GuidedBrowseSearchGroupInformation entities.
    /// </summary>
    public class GuidedBrowseSearchGroupInformationCollection : List<GuidedBrowseSearchGroupInformation>
    {
    }
}
