namespace VerticalPlatform.Core.Data.Entities.Settings
{
    /// <summary>
    /// A named setting of a content-to-content association (table content_to_content_setting).
    /// </summary>
    public class ContentToContentSetting
    {
        public int Id { get; set; }

        public int ContentToContentId { get; set; }

        public string SettingName { get; set; }

        public string SettingValue { get; set; }

        public bool Enabled { get; set; }
    }
}
