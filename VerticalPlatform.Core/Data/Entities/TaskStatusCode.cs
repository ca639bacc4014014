namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// The outcome of a run of a task (task_history.status_code).
    /// </summary>
    public enum TaskStatusCode
    {
        Processing = 1,
        Completed = 2,
        Failed = 3
    }
}
