using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A file of a site (table file).
    /// </summary>
    [Serializable]
    public class File
    {
        public int Id { get; set; }

        public int SiteId { get; set; }

        public string FileName { get; set; }

        public bool Enabled { get; set; }

        public string MimeType { get; set; }
    }
}
