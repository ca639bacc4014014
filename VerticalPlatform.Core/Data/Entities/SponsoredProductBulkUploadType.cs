namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// How a vendor's sponsored products file is applied: its products are sponsored beside the others (Additive), or they become
    /// the vendor's only sponsored products (Complete).
    /// </summary>
    public enum SponsoredProductBulkUploadType
    {
        Additive = 1,
        Complete = 2
    }
}
