using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// The items that an article list shows, in order.
    /// </summary>
    public class ArticleListDisplaySettingCollection : List<ArticleListDisplaySetting>
    {
    }
}
