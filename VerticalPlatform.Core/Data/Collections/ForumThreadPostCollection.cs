using System;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of ForumThreadPost entities.
    /// </summary>
    [Serializable]
    public class ForumThreadPostCollection : EntityCollection<ForumThreadPost>
    {
    }
}
