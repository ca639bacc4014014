using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A lead action of a site (table action); ActionType tells its kind.
    /// </summary>
    [Serializable]
    public class Action
    {
        public int Id { get; set; }

        public int SiteId { get; set; }

        public string Name { get; set; }

        public string Title { get; set; }

        public ActionType ActionType { get; set; }

        public bool Enabled { get; set; }
    }
}
