using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Admin.Web.UI.Scheduler
{
    /// <summary>
    /// A scheduled task with its settings and the addresses of its edit and settings dialogs (AjaxService.GetTaskSettings).
    /// </summary>
    public class TaskInformation
    {
        public TaskInformation()
        {
            this.TaskSettings = new List<TaskSetting>();
        }

        public int TaskId { get; set; }

        public TaskType TaskType { get; set; }

        public List<TaskSetting> TaskSettings { get; set; }

        public string EditPopupDialogUrl { get; set; }

        public string SettingPopupDialogUrl { get; set; }
    }
}
