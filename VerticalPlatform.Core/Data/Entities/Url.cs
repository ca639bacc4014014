using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A URL (table url), an external one for an external article.
    /// </summary>
    [Serializable]
    public class Url
    {
        public int Id { get; set; }

        public string UrlName { get; set; }

        public string UrlText { get; set; }

        public UrlType UrlTypeId { get; set; }
    }
}
