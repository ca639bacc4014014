using System;
using VerticalPlatform.Core.Data.CompositeEntities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of ReviewInformation entities.
    /// </summary>
    [Serializable]
    public class ReviewInformationCollection : EntityCollection<ReviewInformation>
    {
    }
}
