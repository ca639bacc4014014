using System;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of ArticleSetting entities.
    /// </summary>
    [Serializable]
    public class ArticleSettingCollection : EntityCollection<ArticleSetting>
    {
    }
}
