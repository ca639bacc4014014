using System.Collections.Generic;
using System.Linq;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections.SettingCollections
{
    /// <summary>
    /// A list of TaskSetting entities.
    /// </summary>
    public class TaskSettingCollection : List<TaskSetting>
    {
        /// <summary>
        /// The value of the named setting, or defaultValue when the task has none.
        /// </summary>
        public string GetSettingValue(string name, string defaultValue)
        {
            TaskSetting setting = this.FirstOrDefault(s => s.Name == name);
            return setting == null ? defaultValue : setting.Value;
        }
    }
}
