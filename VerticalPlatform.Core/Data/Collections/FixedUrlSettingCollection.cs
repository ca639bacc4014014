using System;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of FixedUrlSetting entities.
    /// </summary>
    [Serializable]
    public class FixedUrlSettingCollection : EntityCollection<FixedUrlSetting>
    {
    }
}
