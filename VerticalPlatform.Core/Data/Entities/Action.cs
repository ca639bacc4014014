using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A lead type or clickthrough type of a site (table action).
    /// </summary>
    [Serializable]
    public class Action
    {
        public int Id { get; set; }

        public int SiteId { get; set; }

        public ActionType ActionType { get; set; }

        public string Name { get; set; }

        public string Title { get; set; }

        public int? LandingPageId { get; set; }

        public string AlternateLinkText { get; set; }

        public bool Enabled { get; set; }
    }
}
