using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A line that the Rapid client logged while it ran a job of its queue (table rapid_log).
    /// </summary>
    public class RapidLog
    {
        public int Id { get; set; }

        public int JobQueueId { get; set; }

        public DateTime Created { get; set; }

        public string Message { get; set; }
    }
}
