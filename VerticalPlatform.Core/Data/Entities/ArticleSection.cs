using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A section of an article as a list shows it (table article_section; the section editor edits its resources).
    /// </summary>
    [Serializable]
    public class ArticleSection
    {
        public int Id { get; set; }

        public int ArticleId { get; set; }

        public string SectionTitle { get; set; }

        public int SortOrder { get; set; }
    }
}
