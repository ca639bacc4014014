using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of CustomProperty entities.
    /// </summary>
    public class CustomPropertyCollection : List<CustomProperty>
    {
    }
}
