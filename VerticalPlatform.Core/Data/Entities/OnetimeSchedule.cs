using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A schedule that runs once (table schedule), at DateTime.
    /// </summary>
    public class OnetimeSchedule
    {
        public int Id { get; set; }

        public int ScheduleId { get; set; }

        public DateTime DateTime { get; set; }

        public bool Enabled { get; set; }
    }
}
