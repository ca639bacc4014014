using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web.UI.WebControls;

namespace VerticalPlatform.Core.Web.UI.Articles
{
    /// <summary>
    /// Reads the custom property ids that article type parameters keep as a comma separated list.
    /// </summary>
    public static class CustomPropertySettingsHelper
    {
        public static List<int> GetCustomPropertyIds(string customPropertyIdList)
        {
            int id = 0;
            return (customPropertyIdList ?? string.Empty).Split(',')
                .Where(s => int.TryParse(s.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out id))
                .Select(s => int.Parse(s.Trim(), CultureInfo.InvariantCulture))
                .ToList();
        }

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
    }
}
