using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A run of a scheduled task (table task_history), written by the scheduler service.
    /// </summary>
    public class TaskHistory
    {
        public int Id { get; set; }

        public int TaskId { get; set; }

        public int? SiteId { get; set; }

        public DateTime StartTime { get; set; }

        public DateTime? EndTime { get; set; }

        public TaskStatusCode StatusCode { get; set; }

        public string Message { get; set; }
    }
}
