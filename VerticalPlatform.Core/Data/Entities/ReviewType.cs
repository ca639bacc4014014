using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A review type of a site (table review_type): the article type of its reviews, the article type template they use
    /// (0: none), and the templates of the e-mails that the reviews' authors get.
    /// </summary>
    [Serializable]
    public class ReviewType
    {
        public int Id { get; set; }

        public int SiteId { get; set; }

        public int ArticleTypeId { get; set; }

        public int ArticleTypeTemplateId { get; set; }

        public string Name { get; set; }

        public bool Enabled { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        public int SortOrder { get; set; }

        public bool HasImage { get; set; }

        public string ReviewTrackingEmails { get; set; }

        public string ConfirmationEmailTemplate { get; set; }

        public string PublishedEmailTemplate { get; set; }
    }
}
