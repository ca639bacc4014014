using System.Text.RegularExpressions;
using VerticalPlatform.Core.Common;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Helpers
{
    /// <summary>
    /// The names that the admin shows for enum values, and the values that it keeps for some of them.
    /// </summary>
    public static class EnumHelper
    {
        public static string GetContentTypeName(ContentType contentType)
        {
            return SplitWords(contentType.ToString());
        }

        public static string GetCompletenessFactorName(CompletenessFactor completenessFactor)
        {
            return SplitWords(completenessFactor.ToString());
        }

        /// <summary>
        /// The value kept in custom_property.property_data_type: the data type's name without "Type".
        /// </summary>
        public static string GetCustomPropertyDataType(CustomPropertyDataType dataType)
        {
            return dataType.ToString().Replace("Type", string.Empty);
        }

        public static string GetImageSizeExtensionName(ThumbImagesSize size)
        {
            return SplitWords(size.ToString());
        }

        public static string GetPageCategoryName(PageCategory pageCategory)
        {
            return SplitWords(pageCategory.ToString());
        }

        public static string GetUserFriendlyDisplayNameForSearchProviderType(SearchProviderType searchProviderType)
        {
            return searchProviderType.ToString();
        }

        public static string ReviewListDisplaySettings(ReviewListDisplaySetting setting)
        {
            return SplitWords(setting.ToString());
        }

        public static string GetTaskTypeName(TaskType taskType)
        {
            return SplitWords(taskType.ToString());
        }

        public static string GetTaskEmailNotificationSetting(TaskEmailNotificationSetting setting)
        {
            return SplitWords(setting.ToString());
        }

        public static string GetTriggerTypeDisplayName(TriggerType triggerType)
        {
            return SplitWords(triggerType.ToString());
        }

        public static string GetDailyTriggerPerformTaskName(DailyTriggerPerformTask performTask)
        {
            return SplitWords(performTask.ToString());
        }

        public static string GetRegionTypeName(RegionType regionType)
        {
            return regionType == RegionType.State ? "State" : "Country";
        }

        /// <summary>
        /// "ProductCompressionGroup" becomes "Product Compression Group".
        /// </summary>
        private static string SplitWords(string name)
        {
            return Regex.Replace(name, "(?<=[a-z0-9])(?=[A-Z])", " ");
        }

        public static string GetApplicationTypeName(ApplicationType applicationType)
        {
            return SplitWords(applicationType.ToString());
        }

        public static string GetMessageTypeName(MessageType messageType)
        {
            return SplitWords(messageType.ToString());
        }

        public static string GetEmailProviderName(EmailProvider emailProvider)
        {
            return SplitWords(emailProvider.ToString());
        }

        /// <summary>
        /// The name of a segment type: the first of its names (Dynamic, Email List, File Upload, Merge Suppression).
        /// </summary>
        public static string GetSegmentTypeName(SegmentType segmentType)
        {
            switch (segmentType)
            {
                case SegmentType.Dynamic:
                    return "Dynamic";
                case SegmentType.EmailList:
                    return "Email List";
                case SegmentType.FileUpload:
                    return "File Upload";
                default:
                    return SplitWords(segmentType.ToString());
            }
        }

        public static string GetSegmentOperatorName(SegmentOperator segmentOperator)
        {
            return SplitWords(segmentOperator.ToString());
        }

        public static string GetSegmentFieldTypeName(SegmentFieldType segmentFieldType)
        {
            return SplitWords(segmentFieldType.ToString());
        }
    }
}
