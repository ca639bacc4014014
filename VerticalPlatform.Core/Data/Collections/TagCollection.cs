using System;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of Tag entities.
    /// </summary>
    [Serializable]
    public class TagCollection : EntityCollection<Tag>
    {
    }
}
