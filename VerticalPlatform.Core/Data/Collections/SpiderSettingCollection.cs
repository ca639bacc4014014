using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of SpiderSetting entities.
    /// </summary>
    public class SpiderSettingCollection : List<SpiderSetting>
    {
    }
}
