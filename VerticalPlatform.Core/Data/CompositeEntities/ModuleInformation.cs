using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.CompositeEntities
{
    /// <summary>
    /// A module instance of a page with its settings and, for a container, the instances that it holds.
    /// </summary>
    public class ModuleInformation
    {
        public ModuleInstance Instance { get; set; }

        public List<ModuleInstanceSetting> ModuleInstanceSettings { get; set; }

        public ModuleInformationCollection Children { get; set; }

        /// <summary>
        /// True when the instance holds no other instances.
        /// </summary>
        public bool EmptyContainer()
        {
            return this.Children == null || this.Children.Count == 0;
        }
    }
}
