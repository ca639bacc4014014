using System;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of ProductMultimediaItemSetting entities.
    /// </summary>
    [Serializable]
    public class ProductMultimediaItemSettingCollection : EntityCollection<ProductMultimediaItemSetting>
    {
    }
}
