using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// Where a lead type (action) of a content is offered (table content_lead_action_location): the country flags of its locations (GeoLocation).
    /// </summary>
    [Serializable]
    public class ContentLeadActionLocation
    {
        public int Id { get; set; }

        public int ActionId { get; set; }

        public ContentType ContentType { get; set; }

        public int ContentId { get; set; }

        public long Flag1 { get; set; }

        public long Flag2 { get; set; }

        public long Flag3 { get; set; }

        public long Flag4 { get; set; }
    }
}
