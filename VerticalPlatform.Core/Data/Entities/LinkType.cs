namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// Where the link of a product's image opens.
    /// </summary>
    public enum LinkType
    {
        None = 0,
        Same_Window = 1,
        New_Window = 2
    }
}
