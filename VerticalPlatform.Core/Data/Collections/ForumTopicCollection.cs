using System;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of ForumTopic entities.
    /// </summary>
    [Serializable]
    public class ForumTopicCollection : EntityCollection<ForumTopic>
    {
    }
}
