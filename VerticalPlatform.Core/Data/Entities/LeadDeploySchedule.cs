using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A weekday and hour ("HH:00") at which a site's verified leads go to their vendors (table lead_deploy_schedule).
    /// </summary>
    public class LeadDeploySchedule
    {
        public int Id { get; set; }

        public int SiteId { get; set; }

        public DayOfWeek Weekday { get; set; }

        public string Time { get; set; }

        public bool Enabled { get; set; }
    }
}
