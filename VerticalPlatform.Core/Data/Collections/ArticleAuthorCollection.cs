using System;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of ArticleAuthor entities.
    /// </summary>
    [Serializable]
    public class ArticleAuthorCollection : EntityCollection<ArticleAuthor>
    {
    }
}
