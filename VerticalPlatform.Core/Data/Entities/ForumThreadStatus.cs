namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// Review states of forum threads and posts.
    /// </summary>
    public enum ForumThreadStatus
    {
        Pending = 0,
        Approved = 1
    }
}
