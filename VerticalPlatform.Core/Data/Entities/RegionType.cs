namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// Kinds of regions (table region).
    /// </summary>
    public enum RegionType
    {
        Forum
    }
}
