namespace VerticalPlatform.Core.Data.Entities.Settings
{
    /// <summary>
    /// A named setting of a scheduled task (table task_setting). The names are those that the scheduler reads.
    /// </summary>
    public class TaskSetting
    {
        public const string TaskBatchSize = "TaskBatchSize";
        public const string ProductTemplateExcelDownLoadPath = "ProductTemplateExcelDownLoadPath";
        public const string CreateSitemapDestinationFolder = "CreateSitemapDestinationFolder";
        public const string CreateSitemapTaskBatchSize = "CreateSitemapTaskBatchSize";
        public const string CreateSitemapTaskUrlsPerFile = "CreateSitemapTaskUrlsPerFile";
        public const string CreateSiteMapCompressionOn = "CreateSiteMapCompressionOn";

        public int Id { get; set; }

        public int TaskId { get; set; }

        public string SettingName { get; set; }

        public string SettingValue { get; set; }

        public bool Enabled { get; set; }
    }
}
