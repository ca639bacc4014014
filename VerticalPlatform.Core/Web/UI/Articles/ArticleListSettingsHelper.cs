using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Web.UI.WebControls;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;

namespace VerticalPlatform.Core.Web.UI.Articles
{
    /// <summary>
    /// What the settings of the article list modules of a site use.
    /// </summary>
    public static class ArticleListSettingsHelper
    {
        /// <summary>
        /// True when a custom setting (named Custom...) of one of the site's ArticleList module instances names the custom property.
        /// </summary>
        public static bool IsCustomPropertyAssociated(int customPropertyId, int siteId)
        {
            return (bool)DataAccess.ExecuteScalar(
                "SELECT EXISTS (SELECT 1 FROM module_instance_setting s JOIN module_instance i ON i.module_instance_id = s.module_instance_id " +
                "JOIN module m ON m.module_id = i.module_id WHERE i.site_id = @siteId AND m.module_name = 'ArticleList' AND s.setting_name ILIKE '%custom%' " +
                "AND @id = ANY (regexp_split_to_array(s.setting_value, '[^0-9]+')))",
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
        /// The name of a kept display item: that of its ArticleListDisplaySetting value, else the value itself.
        /// </summary>
        public static string GetArticleListDisplaySettingName(string value)
        {
            int item;
            return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out item) && Enum.IsDefined(typeof(ArticleListDisplaySetting), item)
                ? ((ArticleListDisplaySetting)item).ArticleListDisplaySettings()
                : value;
        }

        /// <summary>
        /// The setting value of a list: its items' values, comma separated, in order.
        /// </summary>
        public static string GetSettingValue(ListBox list)
        {
            return list.Items.Cast<ListItem>().Select(item => item.Value).GetCommaSeparatedString();
        }

        /// <summary>
        /// Fills the list with the items of a setting value that GetSettingValue gave, each named by settingName (by its value when null).
        /// </summary>
        public static void SetSettingValue(string settingValue, ListBox list, ArticleListSettingName settingName)
        {
            foreach (string value in (settingValue ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                list.Items.Add(new ListItem(settingName == null ? value : settingName(value), value));
            }
        }
    }
}
