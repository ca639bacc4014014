using System.Collections.Generic;
using System.Collections.Specialized;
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

        /// <summary>
        /// The ids of a kept featured products setting (product ids, comma separated), in order.
        /// </summary>
        public static List<int> GetFeaturedProductIds(string settingValue)
        {
            int id = 0;
            return (settingValue ?? string.Empty).Split(',')
                .Where(item => int.TryParse(item, NumberStyles.Integer, CultureInfo.InvariantCulture, out id))
                .Select(item => int.Parse(item, CultureInfo.InvariantCulture))
                .ToList();
        }

        public static string GetFeaturedProducts(List<string> productIds)
        {
            return string.Join(",", productIds);
        }

        /// <summary>
        /// What a product list sorts its products by (key: the kept value, value: its name). 0 keeps the list's order; a list
        /// sorted otherwise shows a maximum number of products.
        /// </summary>
        public static NameValueCollection GetListSortingParameters()
        {
            return new NameValueCollection { { "0", "Default" }, { "1", "Product Name" }, { "2", "Rank" }, { "3", "Newest" } };
        }
    }
}
