using System;
using System.Collections.Generic;

namespace VerticalPlatform.Core.Web.Dto.Articles
{
    /// <summary>
    /// An article's configuration as the section editor edits it (ArticleService.GetArticleConfigurationEntity): its sections in order.
    /// </summary>
    [Serializable]
    public class Article
    {
        public Article()
        {
            Sections = new List<Section>();
        }

        public int Id { get; set; }

        public string Title { get; set; }

        public List<Section> Sections { get; set; }
    }
}
