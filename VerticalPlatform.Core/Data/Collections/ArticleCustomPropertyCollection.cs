using System;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of ArticleCustomProperty entities.
    /// </summary>
    [Serializable]
    public class ArticleCustomPropertyCollection : EntityCollection<ArticleCustomProperty>
    {
    }
}
