using System;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of ArchivedArticle entities.
    /// </summary>
    [Serializable]
    public class ArchivedArticleCollection : EntityCollection<ArchivedArticle>
    {
    }
}
