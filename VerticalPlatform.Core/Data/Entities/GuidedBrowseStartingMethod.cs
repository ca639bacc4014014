namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// Which options a guided browse starts from.
    /// </summary>
    public enum GuidedBrowseStartingMethod
    {
        First = 1,
        MostPopular = 2
    }
}
