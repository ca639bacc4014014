/*
 * Converts an author display setting to an AuthorDataItemCollection and back, where the setting is
 * AuthorDataItem integer values joined by commas. Reading skips empty entries, non-numbers and
 * values the enum does not define; writing drops None.
 */
using System;
using System.Globalization;
using System.Linq;
using VerticalPlatform.Core.Collections;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Web.UI.Articles
{
    /// <summary>
    /// The author display setting of an article type: the author details to show, in order, as their values comma separated.
    /// </summary>
    public static class AuthorDisplaySettings
    {
        public static AuthorDataItemCollection GetAuthorDisplaySetting(string displaySetting)
        {
            AuthorDataItemCollection items = new AuthorDataItemCollection();
            // Null reads as empty. "2,,x" yields only 2, and only if 2 is a defined AuthorDataItem
            // value.
            foreach (string value in (displaySetting ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int item;
                if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out item) && Enum.IsDefined(typeof(AuthorDataItem), item))
                {
                    items.Add((AuthorDataItem)item);
                }
            }

            return items;
        }

        public static string GetAuthorDisplaySettingValue(AuthorDataItemCollection authorDataItems)
        {
            // An empty or all-None collection gives an empty string.
            return string.Join(",", authorDataItems.Where(item => item != AuthorDataItem.None).Select(item => ((int)item).ToString(CultureInfo.InvariantCulture)));
        }
    }
}
