namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// When the campaigns of a campaign type are sent (table schedule), in the time zone TimeZoneId.
    /// </summary>
    public class Schedule
    {
        public int Id { get; set; }

        public int SiteId { get; set; }

        public string TimeZoneId { get; set; }

        public bool Enabled { get; set; }
    }
}
