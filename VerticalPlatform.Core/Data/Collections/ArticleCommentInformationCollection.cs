using System;
using VerticalPlatform.Core.Data.CompositeEntities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of ArticleCommentInformation entities.
    /// </summary>
    [Serializable]
    public class ArticleCommentInformationCollection : EntityCollection<ArticleCommentInformation>
    {
    }
}
