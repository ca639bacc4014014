namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A named setting of the whole application (table application_setting).
    /// </summary>
    public class ApplicationSetting
    {
        /// <summary>
        /// This entity has no numeric Id, so Name is what identifies the setting.
        /// </summary>
        public string Name { get; set; }

        public string Value { get; set; }

        public bool Enabled { get; set; }
    }
}
