using System.Collections.Generic;
using System.Globalization;
using System.Linq;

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
    }
}
