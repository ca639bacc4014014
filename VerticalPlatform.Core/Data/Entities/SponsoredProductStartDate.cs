using System.ComponentModel;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// When the sponsorship of an uploaded sponsored product starts when its row has no start date (the item's index in the page's list).
    /// </summary>
    public enum SponsoredProductStartDate
    {
        Today = 1,
        Tomorrow = 2,
        [Description("Select Date")]
        SelectDate = 3
    }
}
