using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A daily schedule (table schedule): every RecurrenceInterval days at Time (its time of day), from StartDate to EndDate.
    /// </summary>
    public class DailySchedule
    {
        public int Id { get; set; }

        public int ScheduleId { get; set; }

        public DateTime Time { get; set; }

        public int RecurrenceInterval { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }

        public bool Enabled { get; set; }
    }
}
