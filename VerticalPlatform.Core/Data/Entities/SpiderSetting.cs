namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A setting of an IP group (table spider_setting): ThresholdCombineRule (OR, AND), ThreatScoreThreshold, VisitorTypeThreshold.
    /// </summary>
    public class SpiderSetting
    {
        public int Id { get; set; }

        public int RequestIPGroupId { get; set; }

        public string Name { get; set; }

        public string Value { get; set; }

        public bool Enabled { get; set; }
    }
}
