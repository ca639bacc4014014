using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of ContentSpecificationType entities.
    /// </summary>
    public class ContentSpecificationTypeCollection : List<ContentSpecificationType>
    {
    }
}
