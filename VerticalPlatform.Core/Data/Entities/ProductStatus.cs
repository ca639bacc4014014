namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// Which products a count or a download takes: Enabled (the live ones), Disabled or All.
    /// </summary>
    public enum ProductStatus
    {
        Enabled = 1,
        Disabled = 2,
        All = 3,
        Live = Enabled
    }
}
