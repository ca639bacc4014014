namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// The state of a queued task (the Rapid task of an upload).
    /// </summary>
    public enum TaskStatus
    {
        Pending = 1,
        Running = 2,
        Completed = 3,
        Failed = 4,
        New = Pending
    }
}
