using System;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of ForumThread entities.
    /// </summary>
    [Serializable]
    public class ForumThreadCollection : EntityCollection<ForumThread>
    {
    }
}
