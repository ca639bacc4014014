using System;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of ArticleType entities.
    /// </summary>
    [Serializable]
    public class ArticleTypeCollection : EntityCollection<ArticleType>
    {
    }
}
