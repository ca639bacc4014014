namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// The order of a list's sort or grouping (kept after the parameter: "parameter|order").
    /// </summary>
    public enum SortOrder
    {
        Ascending = 0,
        Descending = 1
    }
}
