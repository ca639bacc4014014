using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A parameter of a content item (table content_parameter).
    /// </summary>
    [Serializable]
    public class ContentParameter
    {
        public int Id { get; set; }

        public ContentType ContentTypeId { get; set; }

        public int ContentId { get; set; }

        public string ContentParameterType { get; set; }

        public string ContentParameterValue { get; set; }

        public bool Enabled { get; set; }
    }
}
