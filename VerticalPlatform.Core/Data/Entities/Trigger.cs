namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A trigger of a scheduled task (table task_trigger): when the scheduler runs the task.
    /// </summary>
    public class Trigger
    {
        public int Id { get; set; }

        public int TaskId { get; set; }

        public string TriggerName { get; set; }

        public TriggerType Type { get; set; }

        public bool Enabled { get; set; }
    }
}
