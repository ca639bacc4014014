using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of ArticleType entities.
    /// </summary>
    public class ArticleTypeCollection : List<ArticleType>
    {
    }
}
