namespace VerticalPlatform.Core.Data.Entities.Settings
{
    /// <summary>
    /// A named setting of a task's trigger (table trigger_setting). The names are those that the scheduler reads.
    /// </summary>
    public class TriggerSetting
    {
        public const string DailyTriggerStartDate = "DailyTriggerStartDate";
        public const string DailyTriggerStartTime = "DailyTriggerStartTime";
        public const string DailyTriggerPerformTask = "DailyTriggerPerformTask";

        public int Id { get; set; }

        public int TriggerId { get; set; }

        public string SettingName { get; set; }

        public string SettingValue { get; set; }
    }
}
