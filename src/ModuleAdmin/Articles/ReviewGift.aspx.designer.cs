namespace EvlaRix.ModuleAdmin.Articles
{
    public partial class ReviewGift
    {
        protected global::System.Web.UI.WebControls.Label authorName;

        protected global::System.Web.UI.WebControls.TextBox giftCard;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator giftCardRequired;
    }
}
