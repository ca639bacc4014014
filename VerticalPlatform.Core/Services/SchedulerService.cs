using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections.SettingCollections;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Services
{
    /// <summary>
    /// The scheduled tasks and their settings.
    /// </summary>
    public class SchedulerService
    {
        public TaskSettingCollection GetTaskSettings(int taskId)
        {
            TaskSettingCollection settings = new TaskSettingCollection();
            settings.AddRange(DataAccess.Query(
                "SELECT task_setting_id, task_id, setting_name, setting_value FROM task_setting WHERE task_id = @taskId ORDER BY task_setting_id",
                new { taskId },
                r => new TaskSetting { Id = r.Get<int>("task_setting_id"), TaskId = r.Get<int>("task_id"), Name = r.Get<string>("setting_name"), Value = r.Get<string>("setting_value") }));
            return settings;
        }
    }
}
