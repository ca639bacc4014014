using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A URL (table url); an advertisement slot's link is an external one, a category's external URL is one of the category.
    /// </summary>
    [Serializable]
    public class Url
    {
        public int Id { get; set; }

        public string UrlName { get; set; }

        public string UrlText { get; set; }

        public UrlType UrlTypeId { get; set; }

        public bool NewWindow { get; set; }

        public bool Enabled { get; set; }
    }
}
