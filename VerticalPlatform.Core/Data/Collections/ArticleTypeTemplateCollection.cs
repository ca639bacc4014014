using System;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of ArticleTypeTemplate entities.
    /// </summary>
    [Serializable]
    public class ArticleTypeTemplateCollection : EntityCollection<ArticleTypeTemplate>
    {
    }
}
