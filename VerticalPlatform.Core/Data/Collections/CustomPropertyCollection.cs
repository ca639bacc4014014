using System;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of CustomProperty entities.
    /// </summary>
    [Serializable]
    public class CustomPropertyCollection : EntityCollection<CustomProperty>
    {
    }
}
