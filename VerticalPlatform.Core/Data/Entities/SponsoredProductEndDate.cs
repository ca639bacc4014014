using System.ComponentModel;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// How long the sponsorship of an uploaded sponsored product lasts when its row has no end date (the item's index in the page's list).
    /// </summary>
    public enum SponsoredProductEndDate
    {
        [Description("Quarterly")]
        QUARTERLY = 1,
        [Description("Half Yearly")]
        HALFYEARLY = 2,
        [Description("Nine Months")]
        NINE_MONTHS = 3,
        [Description("Yearly")]
        YEARLY = 4,
        [Description("Ten Years")]
        TOTEN = 5,
        [Description("Select Date")]
        SelectDate = 6
    }
}
