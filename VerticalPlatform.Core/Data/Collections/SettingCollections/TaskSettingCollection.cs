using System.Collections.Generic;
using System.Linq;
using VerticalPlatform.Core.Data.Entities.Settings;

namespace VerticalPlatform.Core.Data.Collections.SettingCollections
{
    /// <summary>
    /// A list of TaskSetting entities.
    /// </summary>
    public class TaskSettingCollection : List<TaskSetting>
    {
        /// <summary>
        /// The value of the named setting, or defaultValue when the task has none or its value is empty.
        /// </summary>
        public string GetSettingValue(string name, string defaultValue)
        {
            TaskSetting setting = this.FirstOrDefault(s => s.SettingName == name);
            return setting == null || string.IsNullOrEmpty(setting.SettingValue) ? defaultValue : setting.SettingValue;
        }

        /// <summary>
        /// The value of the named setting, or an empty string.
        /// </summary>
        public string GetSettingValue(string name)
        {
            return this.GetSettingValue(name, string.Empty);
        }

        public bool HasSetting(string name)
        {
            return this.Any(s => s.SettingName == name);
        }
    }
}
