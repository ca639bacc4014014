namespace VerticalPlatform.Core.Data.Dao.Implementations
{
    /// <summary>
    /// What the bulk e-mail report asks of the campaigns' statistics: the site's campaigns of a type, id, vendor or name, rows
    /// StartIndex to EndIndex (1-based), sorted by SortBy (id, name, type, deploy, total, bounces, opens, clicks, unsubscribes).
    /// </summary>
    public class CampaignStatisticsQueryParameter
    {
        public int SiteId { get; set; }

        public int? CampaignTypeId { get; set; }

        public int? CampaignId { get; set; }

        public int? VendorId { get; set; }

        public string CampaignName { get; set; }

        public string SortBy { get; set; }

        public string SortOrder { get; set; }

        public int StartIndex { get; set; }

        public int EndIndex { get; set; }
    }
}
