using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of SpecificationType entities.
    /// </summary>
    public class SpecificationTypeCollection : List<SpecificationType>
    {
    }
}
