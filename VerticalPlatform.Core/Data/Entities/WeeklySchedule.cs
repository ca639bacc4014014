using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A weekly schedule (table schedule): on Weekday of every RecurrenceInterval weeks at Time, from StartDate to EndDate.
    /// </summary>
    public class WeeklySchedule
    {
        public int Id { get; set; }

        public int ScheduleId { get; set; }

        public DayOfWeek Weekday { get; set; }

        public DateTime Time { get; set; }

        public int RecurrenceInterval { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }

        public bool Enabled { get; set; }
    }
}
