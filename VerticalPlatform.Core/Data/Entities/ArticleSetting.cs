using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A setting of an article template (table article_setting): LockedSections, EnableSectionReordering.
    /// </summary>
    [Serializable]
    public class ArticleSetting
    {
        public int Id { get; set; }

        public int TemplateArticleId { get; set; }

        public string ArticleSettingName { get; set; }

        public string ArticleSettingValue { get; set; }

        public bool Enabled { get; set; }
    }
}
