using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A scheduled task (table task), run by the scheduler service when one of its triggers fires.
    /// Status is the scheduler's word for the task's present state; empty when reset.
    /// </summary>
    public class Task
    {
        public int Id { get; set; }

        public string TaskName { get; set; }

        public TaskType Type { get; set; }

        public int? SiteId { get; set; }

        public bool Enabled { get; set; }

        public string Status { get; set; }

        public DateTime? LastRunTime { get; set; }

        public string NotificationEmails { get; set; }

        public TaskEmailNotificationSetting EmailNotificationSetting { get; set; }
    }
}
