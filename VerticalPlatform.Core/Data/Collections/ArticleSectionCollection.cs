using System;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of ArticleSection entities.
    /// </summary>
    [Serializable]
    public class ArticleSectionCollection : EntityCollection<ArticleSection>
    {
    }
}
