namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// Whether an item is in use or (softly) deleted.
    /// </summary>
    public enum StatusType
    {
        Active = 1,
        Deleted = 2
    }
}
