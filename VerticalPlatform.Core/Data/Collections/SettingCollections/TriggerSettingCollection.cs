using System.Collections.Generic;
using System.Linq;
using VerticalPlatform.Core.Data.Entities.Settings;

namespace VerticalPlatform.Core.Data.Collections.SettingCollections
{
    /// <summary>
    /// A list of TriggerSetting entities.
    /// </summary>
    public class TriggerSettingCollection : List<TriggerSetting>
    {
        /// <summary>
        /// The value of the named setting, or defaultValue when the trigger has none or its value is empty.
        /// </summary>
        public string GetSettingValue(string name, string defaultValue)
        {
            TriggerSetting setting = this.FirstOrDefault(s => s.SettingName == name);
            return setting == null || string.IsNullOrEmpty(setting.SettingValue) ? defaultValue : setting.SettingValue;
        }

        public bool HasSetting(string name)
        {
            return this.Any(s => s.SettingName == name);
        }
    }
}
