using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Web.UI.WebControls;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;

namespace VerticalPlatform.Core.Web.UI.Articles
{
    /// <summary>
    /// What the settings of the article list modules of a site use.
    /// </summary>
    public static class ArticleListSettingsHelper
    {
        /// <summary>
        /// True when a setting of one of the site's ArticleList module instances names the custom property (its key CustomProperty{id}).
        /// </summary>
        public static bool IsCustomPropertyAssociated(int customPropertyId, int siteId)
        {
            return (bool)DataAccess.ExecuteScalar(
                "SELECT EXISTS (SELECT 1 FROM module_instance_setting s JOIN module_instance i ON i.module_instance_id = s.module_instance_id " +
                "JOIN module m ON m.module_id = i.module_id WHERE i.site_id = @siteId AND m.module_name = 'ArticleList' " +
                "AND s.setting_value ~ ('" + CustomPropertyKeyPrefix + "' || @id || '([^0-9]|$)'))",
                new { siteId, id = customPropertyId.ToString(System.Globalization.CultureInfo.InvariantCulture) });
        }

        /// <summary>
        /// The items that an article list can show (key: the ArticleListDisplaySetting value) with their names (value), in the order offered.
        /// </summary>
        public static NameValueCollection GetArticleListDisplayItems()
        {
            NameValueCollection items = new NameValueCollection();
            foreach (ArticleListDisplaySetting item in new[]
            {
                ArticleListDisplaySetting.Title, ArticleListDisplaySetting.ShortTitle, ArticleListDisplaySetting.Synopsis, ArticleListDisplaySetting.Thumbnail,
                ArticleListDisplaySetting.DatePublished, ArticleListDisplaySetting.AuthorName, ArticleListDisplaySetting.ArticleType
            })
            {
                items.Add(((int)item).ToString(CultureInfo.InvariantCulture), item.ArticleListDisplaySettings());
            }

            return items;
        }

        /// <summary>
        /// The items that a randomized article list can show, as GetArticleListDisplayItems.
        /// </summary>
        public static NameValueCollection GetArticleListDisplayItemsForRandomizedArticles()
        {
            return GetArticleListDisplayItems();
        }

        /// <summary>
        /// The name of a kept display item: that of its ArticleListDisplaySetting value or custom property, else the value itself.
        /// </summary>
        public static string GetArticleListDisplaySettingName(string value)
        {
            int item;
            return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out item) && Enum.IsDefined(typeof(ArticleListDisplaySetting), item)
                ? ((ArticleListDisplaySetting)item).ArticleListDisplaySettings()
                : GetCustomPropertyName(value) ?? value;
        }

        /// <summary>
        /// The setting value of a list: its items' values in order, separated by '|' (a value may hold commas: the keys of one name).
        /// </summary>
        public static string GetSettingValue(ListBox list)
        {
            return string.Join("|", list.Items.Cast<ListItem>().Select(item => item.Value));
        }

        /// <summary>
        /// Fills the list with the items of a setting value that GetSettingValue gave, each named by settingName (by its value when null).
        /// </summary>
        public static void SetSettingValue(string settingValue, ListBox list, ArticleListSettingName settingName)
        {
            foreach (string value in (settingValue ?? string.Empty).Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
            {
                list.Items.Add(new ListItem(settingName == null ? value : settingName(value), value));
            }
        }

        #region Article list settings (ArticleListSettings)

        /// <summary>
        /// The key of a custom property in the lists of an article list's settings.
        /// </summary>
        private const string CustomPropertyKeyPrefix = "CustomProperty";

        /// <summary>
        /// The items that an article list of the article types can show: every ArticleListDisplaySetting but None and Version, then the
        /// types' custom properties (key CustomProperty{id}).
        /// </summary>
        public static NameValueCollection GetArticleListDisplayItems(List<int> articleTypeIds)
        {
            NameValueCollection items = new NameValueCollection();
            foreach (ArticleListDisplaySetting item in Enum.GetValues(typeof(ArticleListDisplaySetting)))
            {
                if (item != ArticleListDisplaySetting.None && item != ArticleListDisplaySetting.Version)
                {
                    items.Add(((int)item).ToString(CultureInfo.InvariantCulture), item.ArticleListDisplaySettings());
                }
            }

            return AddCustomProperties(items, articleTypeIds);
        }

        /// <summary>
        /// The parameters that an article list of the article types sorts by: the SortParameter values, then the types' custom properties.
        /// </summary>
        public static NameValueCollection GetListSortingParameters(List<int> articleTypeIds)
        {
            NameValueCollection parameters = new NameValueCollection();
            foreach (SortParameter parameter in Enum.GetValues(typeof(SortParameter)))
            {
                string key = ((int)parameter).ToString(CultureInfo.InvariantCulture);
                parameters.Add(key, GetSortingParameterSettingName(key));
            }

            return AddCustomProperties(parameters, articleTypeIds);
        }

        /// <summary>
        /// The parameters that an article list of the article types groups by: None (-1), then the types' custom properties.
        /// </summary>
        public static NameValueCollection GetListGroupingParameters(List<int> articleTypeIds)
        {
            return AddCustomProperties(new NameValueCollection { { "-1", "None" } }, articleTypeIds);
        }

        /// <summary>
        /// The parameters that an article list of the article types filters by: the types' custom properties.
        /// </summary>
        public static NameValueCollection GetListFilterParameters(List<int> articleTypeIds)
        {
            return AddCustomProperties(new NameValueCollection(), articleTypeIds);
        }

        /// <summary>
        /// The name of a kept sorting parameter: that of its SortParameter value or custom property, else the value itself.
        /// </summary>
        public static string GetSortingParameterSettingName(string value)
        {
            int parameter;
            if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out parameter) && Enum.IsDefined(typeof(SortParameter), parameter))
            {
                return (SortParameter)parameter == SortParameter.ArticleDate ? "Date Published (Latest first)" : EnumHelper.ToWords((SortParameter)parameter);
            }

            return GetCustomPropertyName(value) ?? value;
        }

        /// <summary>
        /// The custom properties that the article type's parameters (CustomPropertiesSetting) name.
        /// </summary>
        public static CustomPropertyCollection GetCustomProperties(int articleTypeId)
        {
            ArticleService articleService = ServiceFactory.CreateService<ArticleService>();
            ArticleTypeParameter parameter = articleService.GetArticleTypeParameter(articleTypeId, ParameterType.CustomPropertiesSetting);
            return articleService.GetCustomProperties(CustomPropertySettingsHelper.GetCustomPropertyIds(parameter == null ? null : parameter.Value));
        }

        /// <summary>
        /// The article types associated with the article type (content associations of ArticleType to ArticleType).
        /// </summary>
        public static ArticleTypeCollection GetAssociatedArticleTypes(int articleTypeId)
        {
            ArticleService articleService = ServiceFactory.CreateService<ArticleService>();
            ArticleTypeCollection articleTypes = new ArticleTypeCollection();
            articleTypes.AddRange(DataAccess.Query(
                "SELECT associated_content_id FROM content_to_content WHERE content_type_id = @type AND content_id = @articleTypeId AND associated_content_type_id = @type " +
                "ORDER BY sort_order, content_to_content_id",
                new { type = (int)ContentType.ArticleType, articleTypeId },
                r => articleService.GetArticleType(r.Get<int>("associated_content_id"))).Where(articleType => articleType != null));
            return articleTypes;
        }

        /// <summary>
        /// True when the kept value (one key, or keys of one name joined by commas) names one of the custom properties.
        /// </summary>
        public static bool IsCustomPropertyExist(string value, CustomPropertyCollection customProperties)
        {
            return (value ?? string.Empty).Split(',').Any(key => customProperties.Any(property => key == CustomPropertyKeyPrefix + property.Id.ToString(CultureInfo.InvariantCulture)));
        }

        /// <summary>
        /// Display settings that an article list may keep: the video-only item (VideoLength) only in a video list.
        /// </summary>
        public static bool IsValidDisplaySetting(ArticleListDisplaySettingCollection displaySettings, ArticleListDisplaySetting videoOnlySetting, bool isVideoList)
        {
            return isVideoList || !displaySettings.Contains(videoOnlySetting);
        }

        /// <summary>
        /// The kept default sort ("parameter|order"): its parameter, else defaultParameter, else Featured.
        /// </summary>
        public static string GetSortByParameter(string settingValue, string defaultParameter)
        {
            string parameter = SplitParameter(settingValue)[0];
            return !string.IsNullOrEmpty(parameter) ? parameter : defaultParameter ?? ((int)SortParameter.Featured).ToString(CultureInfo.InvariantCulture);
        }

        public static SortOrder GetSortOrder(string settingValue, SortOrder defaultOrder)
        {
            int order;
            return int.TryParse(SplitParameter(settingValue)[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out order) && Enum.IsDefined(typeof(SortOrder), order)
                ? (SortOrder)order
                : defaultOrder;
        }

        public static string GetSortingParameterWithSortOrder(string parameter, SortOrder sortOrder)
        {
            return parameter + "|" + ((int)sortOrder).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The kept grouping ("parameter|order"): its parameter.
        /// </summary>
        public static string GetGroupByParameter(string settingValue)
        {
            return SplitParameter(settingValue)[0];
        }

        public static SortOrder GetGroupByFieldSortOrder(string settingValue, SortOrder defaultOrder)
        {
            return GetSortOrder(settingValue, defaultOrder);
        }

        public static string GetGroupingParameterWithSortOrder(string parameter, SortOrder sortOrder)
        {
            return GetSortingParameterWithSortOrder(parameter, sortOrder);
        }

        /// <summary>
        /// The kept default filter by a custom property ("parameter|values"): the parameter and the values.
        /// </summary>
        public static string[] GetDefaultFilterByCustomProperty(string settingValue)
        {
            return SplitParameter(settingValue);
        }

        public static string GetDefaultFilterByCustomProperty(string parameter, string values)
        {
            return parameter + "|" + values;
        }

        /// <summary>
        /// A kept "parameter|rest" as its two parts (empty when missing).
        /// </summary>
        private static string[] SplitParameter(string settingValue)
        {
            string[] parts = (settingValue ?? string.Empty).Split(new[] { '|' }, 2);
            return new[] { parts[0], parts.Length > 1 ? parts[1] : string.Empty };
        }

        /// <summary>
        /// The list with the custom properties of the article types and of the types associated with them added (key CustomProperty{id}).
        /// </summary>
        private static NameValueCollection AddCustomProperties(NameValueCollection items, List<int> articleTypeIds)
        {
            foreach (int articleTypeId in articleTypeIds)
            {
                foreach (ArticleType articleType in new[] { new ArticleType { Id = articleTypeId } }.Concat(GetAssociatedArticleTypes(articleTypeId)))
                {
                    foreach (CustomProperty property in GetCustomProperties(articleType.Id))
                    {
                        string key = CustomPropertyKeyPrefix + property.Id.ToString(CultureInfo.InvariantCulture);
                        if (items[key] == null)
                        {
                            items.Add(key, property.PropertyName);
                        }
                    }
                }
            }

            return items;
        }

        /// <summary>
        /// The name of the custom property of a key CustomProperty{id}, or null.
        /// </summary>
        private static string GetCustomPropertyName(string key)
        {
            int id;
            if (key == null || !key.StartsWith(CustomPropertyKeyPrefix, StringComparison.Ordinal)
                || !int.TryParse(key.Substring(CustomPropertyKeyPrefix.Length), NumberStyles.Integer, CultureInfo.InvariantCulture, out id))
            {
                return null;
            }

            CustomProperty property = ServiceFactory.CreateService<ArticleService>().GetCustomProperty(id);
            return property == null ? null : property.PropertyName;
        }

        #endregion
    }
}
