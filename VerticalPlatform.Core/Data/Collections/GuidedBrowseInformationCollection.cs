using System.Collections.Generic;
using VerticalPlatform.Core.Data.CompositeEntities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of GuidedBrowseInformation entities.
    /// </summary>
    public class GuidedBrowseInformationCollection : List<GuidedBrowseInformation>
    {
    }
}
