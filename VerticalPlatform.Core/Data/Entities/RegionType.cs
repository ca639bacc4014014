namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// What a region holds; each value is a region_type_id of table region.
    /// </summary>
    public enum RegionType
    {
        Country = 1,
        State = 2,
        Forum = 3,

        // The vendor pages offer the regions of countries under these names.
        Generic = Country,
        Standard = Country,
        StaticManyToMany = Country,
        Region = Country,
        Custom = Country
    }
}
