using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A custom property of a site's articles (table custom_property).
    /// </summary>
    [Serializable]
    public class CustomProperty
    {
        public int Id { get; set; }

        public int SiteId { get; set; }

        public string PropertyName { get; set; }

        public string PropertyDataType { get; set; }

        public bool IsNullable { get; set; }

        public bool Enabled { get; set; }
    }
}
