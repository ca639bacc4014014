using System.Collections.Generic;
using System.Linq;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// The settings of a module instance, found by name.
    /// </summary>
    public class ModuleInstanceSettingsCollection : List<ModuleInstanceSetting>
    {
        public ModuleInstanceSetting this[string name]
        {
            get { return this.FirstOrDefault(s => s.Name == name); }
        }

        public bool Contains(string name)
        {
            return this.Any(s => s.Name == name);
        }
    }
}
