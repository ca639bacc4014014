using System;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of ArticleTypeParameter entities.
    /// </summary>
    [Serializable]
    public class ArticleTypeParameterCollection : EntityCollection<ArticleTypeParameter>
    {
    }
}
