using System.Globalization;

namespace VerticalPlatform.Core.Web.Dto.Task
{
    /// <summary>
    /// A run of a scheduled task as the task list's history shows it: its times as text (UTC), its status and message.
    /// </summary>
    public class TaskHistory
    {
        private const string TimeFormat = "yyyy-MM-dd HH:mm:ss";

        public TaskHistory()
        {
        }

        public TaskHistory(VerticalPlatform.Core.Data.Entities.TaskHistory taskHistory)
        {
            this.Id = taskHistory.Id;
            this.StartTime = taskHistory.StartTime.ToString(TimeFormat, CultureInfo.InvariantCulture);
            this.EndTime = taskHistory.EndTime.HasValue ? taskHistory.EndTime.Value.ToString(TimeFormat, CultureInfo.InvariantCulture) : string.Empty;
            this.Status = taskHistory.StatusCode.ToString();
            this.Message = taskHistory.Message;
        }

        public int Id { get; set; }

        public string StartTime { get; set; }

        public string EndTime { get; set; }

        public string Status { get; set; }

        public string Message { get; set; }
    }
}
