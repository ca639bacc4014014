using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A setting (Password, RedirectEnabled, RedirectUrl) of a fixed URL (table fixed_url_setting).
    /// </summary>
    [Serializable]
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
