namespace VerticalPlatform.Admin.Web.UI.Scheduler
{
    /// <summary>
    /// A named setting of a task's trigger as the task list's script gets and sends it (AjaxService).
    /// </summary>
    public class TriggerSetting
    {
        public int Id { get; set; }

        public int TriggerId { get; set; }

        public string SettingName { get; set; }

        public string SettingValue { get; set; }
    }
}
