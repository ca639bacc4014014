using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A monthly schedule (table schedule): on Day of every RecurrenceInterval months at Time, from StartDate to EndDate.
    /// </summary>
    public class MonthlySchedule
    {
        public int Id { get; set; }

        public int ScheduleId { get; set; }

        public int Day { get; set; }

        public DateTime Time { get; set; }

        public int RecurrenceInterval { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }

        public bool Enabled { get; set; }
    }
}
