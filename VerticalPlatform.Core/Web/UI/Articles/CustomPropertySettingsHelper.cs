using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web.UI.WebControls;

namespace VerticalPlatform.Core.Web.UI.Articles
{
    /// <summary>
    /// The custom properties setting of an article type: the custom property ids, comma separated.
    /// </summary>
    public static class CustomPropertySettingsHelper
    {
        public static string[] GetCustomPropertyIdList(string customPropertyIdList)
        {
            return (customPropertyIdList ?? string.Empty).Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries).Select(id => id.Trim()).ToArray();
        }

        /// <summary>
        /// The setting of the ticked custom properties (the list's values are the ids).
        /// </summary>
        public static string GetCustomPropertyIdList(CheckBoxList customProperties)
        {
            return string.Join(",", customProperties.Items.Cast<ListItem>().Where(item => item.Selected).Select(item => item.Value));
        }

        public static List<int> GetCustomPropertyIds(string customPropertyIdList)
        {
            List<int> ids = new List<int>();
            foreach (string id in GetCustomPropertyIdList(customPropertyIdList))
            {
                int value;
                if (int.TryParse(id, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
                {
                    ids.Add(value);
                }
            }

            return ids;
        }
    }
}
