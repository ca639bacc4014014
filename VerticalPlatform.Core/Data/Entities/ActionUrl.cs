using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// The URL that an action (a clickthrough) of a content opens (table action_url), in the locations of its content locations.
    /// </summary>
    [Serializable]
    public class ActionUrl
    {
        public int Id { get; set; }

        public int ActionId { get; set; }

        public int ContentTypeId { get; set; }

        public int ContentId { get; set; }

        public string Url { get; set; }

        public bool NewWindow { get; set; }

        public bool Enabled { get; set; }
    }
}
