using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A review type of a site (table review_type): the article type of its reviews and the article type template they use.
    /// </summary>
    [Serializable]
    public class ReviewType
    {
        public int Id { get; set; }

        public int SiteId { get; set; }

        public int ArticleTypeId { get; set; }

        public int? ArticleTypeTemplateId { get; set; }

        public string Name { get; set; }

        public bool Enabled { get; set; }
    }
}
