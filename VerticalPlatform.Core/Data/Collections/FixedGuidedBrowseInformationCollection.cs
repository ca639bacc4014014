using System.Collections.Generic;
using VerticalPlatform.Core.Data.CompositeEntities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of FixedGuidedBrowseInformation entities.
    /// </summary>
    public class FixedGuidedBrowseInformationCollection : List<FixedGuidedBrowseInformation>
    {
    }
}
