namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// The level of a fixed guided browse's search group: Heading, Item and Section are the names the dialog shows for the primary, secondary and no level.
    /// </summary>
    public enum NavigationLevel
    {
        Primary = 1,
        Secondary = 2,
        None = 3,
        Heading = Primary,
        Item = Secondary,
        Section = None
    }
}
