namespace VerticalPlatform.Admin.Web.UI.Scheduler
{
    /// <summary>
    /// A named setting of a scheduled task as the task list's script gets and sends it (AjaxService).
    /// </summary>
    public class TaskSetting
    {
        public int Id { get; set; }

        public int TaskId { get; set; }

        public string SettingName { get; set; }

        public string SettingValue { get; set; }
    }
}
