namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// When the campaigns of a campaign type are sent (table schedule): once, daily, weekly or monthly, in the time zone TimeZoneId; the details of its type are its DailySchedule, WeeklySchedule, MonthlySchedule or OnetimeSchedule.
    /// </summary>
    public class Schedule
    {
        public int Id { get; set; }

        public int SiteId { get; set; }

        public ScheduleType ScheduleType { get; set; }

        public string TimeZoneId { get; set; }

        public bool Enabled { get; set; }
    }
}
