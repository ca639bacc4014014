using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Web.UI
{
    /// <summary>
    /// What the settings of the product list modules keep.
    /// </summary>
    public static class ProductSettingsHelper
    {
        /// <summary>
        /// The items of a kept display setting (ProductDisplaySetting values, comma separated), in order.
        /// </summary>
        public static List<ProductDisplaySetting> GetProductDisplaySettings(string settingValue)
        {
            int value = 0;
            return (settingValue ?? string.Empty).Split(',')
                .Where(item => int.TryParse(item, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
                .Select(item => (ProductDisplaySetting)int.Parse(item, CultureInfo.InvariantCulture))
                .ToList();
        }

        public static string GetProductDisplaySettings(List<ProductDisplaySetting> displaySettings)
        {
            return string.Join(",", displaySettings.Select(item => ((int)item).ToString(CultureInfo.InvariantCulture)));
        }
    }
}
