namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// Kinds of content locations; each value is a location_type_id of table content_location.
    /// </summary>
    public enum LocationType
    {
        Region = 1,
        Country = 2,
        State = 3
    }
}
