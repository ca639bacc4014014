using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A lead type (action) offered on a content, with its order and whether it is the default (table action_content).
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
