using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A named setting of a product's multimedia item (table product_multimedia_item_setting).
    /// </summary>
    [Serializable]
    public class ProductMultimediaItemSetting
    {
        public int Id { get; set; }

        public int ProductMultimediaItemId { get; set; }

        public string SettingName { get; set; }

        public string SettingValue { get; set; }
    }
}
