using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of FixedUrlSetting entities.
    /// </summary>
    public class FixedUrlSettingCollection : List<FixedUrlSetting>
    {
    }
}
