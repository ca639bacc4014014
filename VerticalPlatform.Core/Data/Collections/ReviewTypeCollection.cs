using System;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of ReviewType entities.
    /// </summary>
    [Serializable]
    public class ReviewTypeCollection : EntityCollection<ReviewType>
    {
    }
}
