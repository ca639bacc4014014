using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of Article entities.
    /// </summary>
    public class ArticleCollection : List<Article>
    {
    }
}
