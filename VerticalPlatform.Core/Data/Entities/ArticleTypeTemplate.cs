using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// The template article of an article type, with the article detail page that shows its articles (table article_type_template).
    /// </summary>
    [Serializable]
    public class ArticleTypeTemplate
    {
        public int Id { get; set; }

        public int SiteId { get; set; }

        public int ArticleTypeId { get; set; }

        public int TemplateId { get; set; }

        public int? PageId { get; set; }

        public bool Enabled { get; set; }
    }
}
