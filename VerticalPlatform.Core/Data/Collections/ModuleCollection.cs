using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of Module entities.
    /// </summary>
    public class ModuleCollection : List<Module>
    {
    }
}
