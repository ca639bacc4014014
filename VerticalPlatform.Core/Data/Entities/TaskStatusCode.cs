namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// The outcome of a run of a task (task_history.status_code); the Rapid job queue shows its jobs as New, Successful or Failed.
    /// </summary>
    public enum TaskStatusCode
    {
        Processing = 1,
        Completed = 2,
        Failed = 3,
        New = 0,
        Successful = 4
    }
}
