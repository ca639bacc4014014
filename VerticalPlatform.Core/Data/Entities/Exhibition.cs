using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// An exhibition of a site (table exhibition): its dates, logo and the article that tells about it.
    /// </summary>
    public class Exhibition
    {
        public int Id { get; set; }

        public int SiteId { get; set; }

        public string Name { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }

        public string LogoName { get; set; }

        public int ArticleId { get; set; }

        public bool Enabled { get; set; }
    }
}
