using System.Collections.Generic;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A list of Module entities.
    /// </summary>
    public class ModuleCollection : List<Module>
    {
    }
}
