using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// An action (lead or clickthrough type) set on a content (table action_content): enabled, the default or not, in its order.
    /// </summary>
    [Serializable]
    public class ActionContent
    {
        public int Id { get; set; }

        public int ActionId { get; set; }

        public ContentType ContentType { get; set; }

        public int ContentId { get; set; }

        public bool Enabled { get; set; }

        public bool DefaultAction { get; set; }

        public int SortOrder { get; set; }
    }
}
