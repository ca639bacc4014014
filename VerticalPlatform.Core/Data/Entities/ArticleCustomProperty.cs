using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// The value of a custom property for an article (table article_custom_property).
    /// </summary>
    [Serializable]
    public class ArticleCustomProperty
    {
        public int Id { get; set; }

        public int ArticleId { get; set; }

        public int CustomPropertyId { get; set; }

        /// <summary>
        /// The value is held as a string, whatever type the custom property has.
        /// </summary>
        public string CustomPropertyValue { get; set; }
    }
}
