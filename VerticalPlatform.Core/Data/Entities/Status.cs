namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// How far a product's data entry has come (product.status_id).
    /// </summary>
    public enum Status
    {
        NotStarted = 1,
        InProgress = 2,
        Completed = 3
    }
}
