namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// Kinds of emails sent about a review.
    /// </summary>
    public enum ReviewEmailType
    {
        Confirmation = 1,
        FinalizedAccepted = 2,
        GiftVoucherAssigned = 3,
        None = 4,
        Published = 5,
        ReviewPublished = 6
    }
}
