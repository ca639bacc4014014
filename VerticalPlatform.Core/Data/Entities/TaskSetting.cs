namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A named setting of a scheduled task (table task_setting).
    /// </summary>
    public class TaskSetting
    {
        public int Id { get; set; }

        public int TaskId { get; set; }

        public string Name { get; set; }

        public string Value { get; set; }
    }
}
