namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// Kinds of content locations (table content_location).
    /// </summary>
    public enum LocationType
    {
        Region,
        Country,
        State
    }
}
