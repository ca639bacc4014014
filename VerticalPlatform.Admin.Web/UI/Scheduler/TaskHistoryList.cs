using System.Collections.Generic;
using VerticalPlatform.Core.Web.Dto.Task;

namespace VerticalPlatform.Admin.Web.UI.Scheduler
{
    /// <summary>
    /// One page of a task's runs with the count of all its runs (AjaxService.GetTaskHistory).
    /// </summary>
    public class TaskHistoryList
    {
        public TaskHistoryList()
        {
            this.TaskHistories = new List<TaskHistory>();
        }

        public List<TaskHistory> TaskHistories { get; set; }

        public int TotalCount { get; set; }
    }
}
