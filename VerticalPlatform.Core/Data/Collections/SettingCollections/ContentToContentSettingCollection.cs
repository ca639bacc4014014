using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities.Settings;

namespace VerticalPlatform.Core.Data.Collections.SettingCollections
{
    /// <summary>
    /// A list of ContentToContentSetting entities: the named settings of a content-to-content association.
    /// </summary>
    public class ContentToContentSettingCollection : List<ContentToContentSetting>
    {
    }
}
