using System;
using System.Collections.Specialized;
using VerticalPlatform.Core.Data;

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
        /// The items that an article list can show (key) with their names (value), in the order offered.
        /// </summary>
        public static NameValueCollection GetArticleListDisplayItems()
        {
            return new NameValueCollection
            {
                { "Title", "Title" },
                { "ShortTitle", "Short Title" },
                { "Synopsis", "Synopsis" },
                { "Thumbnail", "Thumbnail Image" },
                { "DatePublished", "Date Published" },
                { "Author", "Author" },
                { "ArticleType", "Article Type" }
            };
        }
    }
}
