namespace EvlaRix.ModuleAdmin.Reviews
{
    public partial class SendReviewPayment
    {
        protected global::System.Web.UI.WebControls.TextBox giftCard;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator giftCardRequired;
    }
}
