using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of ApplicationSetting entities.
    /// </summary>
    public class ApplicationSettingCollection : List<ApplicationSetting>
    {
    }
}
