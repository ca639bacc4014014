namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// Which vendors the vendor list shows: all, the parents (no parent vendor) or the children (with one).
    /// </summary>
    public enum VendorType
    {
        None = 0,
        Parent = 1,
        Child = 2
    }
}
