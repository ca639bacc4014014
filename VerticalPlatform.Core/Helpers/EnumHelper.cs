using System;
using System.Linq;
using System.Text.RegularExpressions;
using VerticalPlatform.Core.Common;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Data.Entities.Parameters;
using VerticalPlatform.Core.Services;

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
        /// The name that a custom property keeps as its data type: the .NET type whose TryParse checks a value, or Rating.
        /// </summary>
        public static string GetCustomPropertyDataType(CustomPropertyDataType dataType)
        {
            // TextType, NumberType and DateType keep the full .NET type name, so a value can be
            // checked with that type's TryParse.
            switch (dataType)
            {
                case CustomPropertyDataType.TextType:
                    // typeof(string).ToString() is the full name, "System.String", and the decimal
                    // and DateTime cases give "System.Decimal" and "System.DateTime". Those texts
                    // are stored, so changing them leaves existing properties on the old names.
                    return typeof(string).ToString();
                case CustomPropertyDataType.NumberType:
                    return typeof(decimal).ToString();
                case CustomPropertyDataType.DateType:
                    return typeof(DateTime).ToString();
                case CustomPropertyDataType.RatingType:
                // All three rating kinds keep the one name "Rating". GetArticleInformation finds
                // rating properties by that single stored value, so the kinds must not get names
                // of their own.
                case CustomPropertyDataType.Rating:
                case CustomPropertyDataType.RatingsControl:
                    return CustomPropertyDataType.Rating.ToString();
                default:
                    // Any other kind keeps its enum name as it is, without splitting into words.
                    return dataType.ToString();
            }
        }

        public static string GetGuidedBrowseStartingMethodName(GuidedBrowseStartingMethod method)
        {
            return SplitWords(method.ToString());
        }

        /// <summary>
        /// Unlike most names here, the rank's name is not split into words.
        /// </summary>
        public static string GetRank(Rank rank)
        {
            return rank.ToString();
        }

        public static string GetImageSizeExtensionName(ThumbImagesSize size)
        {
            return SplitWords(size.ToString());
        }

        public static string GetPageCategoryName(PageCategory pageCategory)
        {
            return SplitWords(pageCategory.ToString());
        }

        /// <summary>
        /// The enum name as it is, not split into words.
        /// </summary>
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

        /// <summary>
        /// An int cast to TriggerType that matches no field makes First throw
        /// InvalidOperationException.
        /// </summary>
        public static string GetTriggerTypeDisplayName(TriggerType triggerType)
        {
            // A value with two names (RunDaily and Daily) shows the first, Add Trigger's.
            return SplitWords(typeof(TriggerType).GetFields().First(f => f.IsStatic && (TriggerType)f.GetValue(null) == triggerType).Name);
        }

        public static string GetDailyTriggerPerformTaskName(DailyTriggerPerformTask performTask)
        {
            return SplitWords(performTask.ToString());
        }

        public static string GetRegionTypeName(RegionType regionType)
        {
            // Every region type other than State shows as "Country".
            return regionType == RegionType.State ? "State" : "Country";
        }

        /// <summary>
        /// "ProductCompressionGroup" becomes "Product Compression Group".
        /// </summary>
        private static string SplitWords(string name)
        {
            // This puts a space before each capital that follows a lower-case letter or a digit.
            // "Top10Items" becomes "Top10 Items", because a digit that follows a letter gets no
            // space (GetTimePeriod uses its own pattern for that). A run of capitals stays joined:
            // "XMLFeed" stays "XMLFeed". Underscores are left alone.
            return Regex.Replace(name, "(?<=[a-z0-9])(?=[A-Z])", " ");
        }

        /// <summary>
        /// The author detail's name as the article type parameters dialog lists it.
        /// </summary>
        public static string AuthorDisplaySettings(AuthorDataItem authorDataItem)
        {
            return ToWords(authorDataItem);
        }

        /// <summary>
        /// The author detail of a name that AuthorDisplaySettings gives (None for another name).
        /// </summary>
        public static AuthorDataItem GetAuthorDisplaySetting(string displayName)
        {
            // Enum.GetValues lists values in numeric order, so when two values read the same in
            // words, the lower one is returned. A name that matches no value gives
            // default(AuthorDataItem), the value 0. The match is ordinal and case-sensitive.
            return Enum.GetValues(typeof(AuthorDataItem)).Cast<AuthorDataItem>().FirstOrDefault(item => AuthorDisplaySettings(item) == displayName);
        }

        public static string GetFriendlyArticleMultimediaGalleryTypeName(ArticleMultimediaGalleryType galleryType)
        {
            return galleryType == ArticleMultimediaGalleryType.HTML5 ? "HTML5" : ToWords(galleryType);
        }

        public static string GetProductDisplaySetting(ProductDisplaySetting displaySetting)
        {
            return ToWords(displaySetting);
        }

        /// <summary>
        /// The product list item of a name that GetProductDisplaySetting gives (0 for another name).
        /// </summary>
        public static ProductDisplaySetting GetProductDisplaySetting(string displayName)
        {
            // An unknown name gives default(ProductDisplaySetting), the value 0, and not an error.
            // The match is exact and case-sensitive.
            return Enum.GetValues(typeof(ProductDisplaySetting)).Cast<ProductDisplaySetting>().FirstOrDefault(item => GetProductDisplaySetting(item) == displayName);
        }

        /// <summary>
        /// The value's name in words: "FreeTextField" is "Free Text Field".
        /// </summary>
        public static string ToWords(Enum value)
        {
            // This takes any enum, so values of different enum types can share one helper. It adds
            // the same spaces as SplitWords.
            return SplitWords(value.ToString());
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
            return emailProvider == EmailProvider.WiredMinds ? "Wired Minds" : SplitWords(emailProvider.ToString());
        }

        /// <summary>
        /// The name of a segment type: the first of its names (Dynamic, Email List, File Upload, Merge Suppression).
        /// </summary>
        public static string GetSegmentTypeName(SegmentType segmentType)
        {
            // The fixed names keep the first name of a value that has several, because ToString
            // may give any of the names a value shares.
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

        /// <summary>
        /// The status's name in words; the one value of PaymentSent, Finalized and GiftVoucherAssigned is "Payment Sent".
        /// </summary>
        public static string GetReviewStatusDisplayText(ReviewStatus reviewStatus)
        {
            // The three statuses share one value, and ToString may give any of their names.
            // Pinning the text keeps it "Payment Sent" whichever name ToString would pick.
            return reviewStatus == ReviewStatus.PaymentSent ? "Payment Sent" : SplitWords(reviewStatus.ToString());
        }

        /// <summary>
        /// The name of a campaign status: the name that the add campaign dialog gives its value.
        /// </summary>
        public static string GetCampaignStatusName(CampaignStatus status)
        {
            // These texts are matched back by GetCampaignStatusByText, so a text changed here must
            // still be the one the add campaign dialog sends, or its status reads back as Unknown.
            switch (status)
            {
                case CampaignStatus.InProgress:
                    return "In Progress";
                case CampaignStatus.Submitted:
                    return "Submitted";
                case CampaignStatus.MaterialsReceived:
                    return "Materials Received";
                case CampaignStatus.Approved:
                    return "Approved";
                case CampaignStatus.PublishAndDeploy:
                    return "Publish And Deploy";
                case CampaignStatus.Scheduled:
                    return "Scheduled";
                case CampaignStatus.Sent:
                    return "Sent";
                default:
                    return SplitWords(status.ToString());
            }
        }

        /// <summary>
        /// The status of a name that GetCampaignStatusName gives, or Unknown.
        /// </summary>
        public static int GetCampaignStatusByText(string text)
        {
            // This walks every value and compares its name with the text (ordinal,
            // case-sensitive). The first value in numeric order whose name matches wins.
            foreach (CampaignStatus status in Enum.GetValues(typeof(CampaignStatus)))
            {
                if (GetCampaignStatusName(status) == text)
                {
                    return (int)status;
                }
            }

            // Any text that matches no name, null included, gives Unknown.
            return (int)CampaignStatus.Unknown;
        }

        public static string GetCampaignRecipientStatusName(CampaignRecipientStatus status)
        {
            return SplitWords(status.ToString());
        }

        public static string GetForumThreadDisplaySettingText(this ForumThreadDisplaySetting displaySetting)
        {
            return ToWords(displaySetting);
        }

        public static string GetForumThreadSortingPropertyText(this ForumThreadSortingProperty sortingProperty)
        {
            return ToWords(sortingProperty);
        }

        public static string ArticleListDisplaySettings(this ArticleListDisplaySetting displaySetting)
        {
            return ToWords(displaySetting);
        }

        /// <summary>
        /// The article list item of a name that ArticleListDisplaySettings gives (None for another name).
        /// </summary>
        public static ArticleListDisplaySetting GetArticleListDisplaySettings(string displayName)
        {
            return Enum.GetValues(typeof(ArticleListDisplaySetting)).Cast<ArticleListDisplaySetting>().FirstOrDefault(item => ArticleListDisplaySettings(item) == displayName);
        }

        /// <summary>
        /// The name of a staged product row's status in the upload review's filter.
        /// </summary>
        public static string GetProductRowStatusName(RowStatus rowStatus)
        {
            return SplitWords(rowStatus.ToString());
        }

        /// <summary>
        /// "Last12Hours" becomes "Last 12 Hours".
        /// </summary>
        public static string GetTimePeriod(TimePeriod timePeriod)
        {
            // "Last12Hours" splits between t and 1 (lower case before a digit) and between 2 and H
            // (a digit before a capital), giving "Last 12 Hours". SplitWords alone would give
            // "Last12 Hours".
            return Regex.Replace(timePeriod.ToString(), "(?<=[a-z])(?=[A-Z0-9])|(?<=[0-9])(?=[A-Z])", " ");
        }

        /// <summary>
        /// The rank's name on the site: a featured or premier (featured plus) rank shows as the site's FeaturedDisplayText or
        /// FeaturedPlusDisplayText parameter when it has one; a first or second party rank (products) as its RankFirstParty or
        /// RankSecondParty parameter.
        /// </summary>
        public static string GetRankDisplayName(Rank rank, int siteId)
        {
            // First and second party ranks take their names from their own parameter types and
            // never reach the site parameter lookup below.
            if (rank == Rank.FirstParty || rank == Rank.SecondParty)
            {
                return VerticalPlatform.Core.Web.UI.Extensions.EnumExtensions.DisplayName(rank, rank == Rank.FirstParty ? ParameterType.RankFirstParty : ParameterType.RankSecondParty, siteId);
            }

            // Only Featured and Premier have a site parameter. Every other rank gets null here and
            // needs no database read.
            ParameterType? parameterType = rank == Rank.Featured ? ParameterType.FeaturedDisplayText : rank == Rank.Premier ? ParameterType.FeaturedPlusDisplayText : (ParameterType?)null;
            // This reads the database once per call for a featured or premier rank.
            SiteParameter parameter = parameterType.HasValue ? new SiteService().GetSiteParameter(siteId, parameterType.Value) : null;
            // A missing parameter, or one with an empty value, falls back to the rank's name in
            // words.
            return parameter != null && !string.IsNullOrEmpty(parameter.ParameterValue) ? parameter.ParameterValue : SplitWords(rank.ToString());
        }

        public static string GetVendorProfileDisplaySettingText(VendorProfileDisplaySettings setting)
        {
            return SplitWords(setting.ToString());
        }

        #region Products

        public static string GetMultimediaTypeName(MultimediaType multimediaType)
        {
            return SplitWords(multimediaType.ToString());
        }

        /// <summary>
        /// The link type's name with its words apart (Same_Window: Same Window).
        /// </summary>
        public static string GetLinkTypeName(LinkType linkType)
        {
            // Only underscores turn into spaces; capitals are not split, unlike the other names
            // here.
            return linkType.ToString().Replace('_', ' ');
        }

        #endregion

        /// <summary>
        /// The image size's name as the product list settings offer it: that of GetImageSizeExtensionName.
        /// </summary>
        public static string GetThumbImagesSize(ThumbImagesSize size)
        {
            // This reuses GetImageSizeExtensionName so that the product list settings and the
            // image size list show the same names.
            return GetImageSizeExtensionName(size);
        }
    }
}
