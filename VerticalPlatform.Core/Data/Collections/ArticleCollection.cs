using System;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of Article entities.
    /// </summary>
    [Serializable]
    public class ArticleCollection : EntityCollection<Article>
    {
    }
}
