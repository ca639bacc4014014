namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// The steps of a review (the article's content parameter ReviewArticleStatus). The payment dialog (Finalized) and the gift
    /// voucher dialog (which writes 5) end a review the same way: its author is paid and it is published.
    /// </summary>
    public enum ReviewStatus
    {
        None = 0,
        Accepted = 1,
        Published = 2,
        Rejected = 3,
        PaymentSent = 5,
        Finalized = PaymentSent,
        GiftVoucherAssigned = PaymentSent
    }
}
