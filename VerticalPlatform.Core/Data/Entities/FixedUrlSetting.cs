namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A setting of a fixed URL for a site (table fixed_url_setting), e.g. BehindLogin, Password, RedirectEnabled, RedirectUrl.
    /// </summary>
    public class FixedUrlSetting
    {
        public int Id { get; set; }

        public int FixedUrlId { get; set; }

        public int SiteId { get; set; }

        public string FixedUrlSettingKey { get; set; }

        public string FixedUrlSettingValue { get; set; }

        public bool Enabled { get; set; }
    }
}
