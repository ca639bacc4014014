using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of ModuleInstance entities.
    /// </summary>
    public class ModuleInstanceCollection : List<ModuleInstance>
    {
    }
}
