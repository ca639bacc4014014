using VerticalPlatform.Core.Data.Collections.SettingCollections;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.CompositeEntities
{
    /// <summary>
    /// A scheduled task with its settings.
    /// </summary>
    public class TaskInformation
    {
        public Task Task { get; set; }

        public TaskSettingCollection TaskSettings { get; set; }
    }
}
