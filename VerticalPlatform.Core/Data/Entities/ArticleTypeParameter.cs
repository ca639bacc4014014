using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A parameter of an article type (table article_type_parameter).
    /// </summary>
    [Serializable]
    public class ArticleTypeParameter
    {
        public int Id { get; set; }

        public int ArticleTypeId { get; set; }

        /// <summary>
        /// ParameterType says which parameter Value holds; Value stays text whatever that
        /// parameter's kind.
        /// </summary>
        public ParameterType ParameterType { get; set; }

        public string Value { get; set; }

        public bool Enabled { get; set; }
    }
}
