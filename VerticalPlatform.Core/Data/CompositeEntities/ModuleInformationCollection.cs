using System.Collections.Generic;

namespace VerticalPlatform.Core.Data.CompositeEntities
{
    /// <summary>
    /// A list of ModuleInformation.
    /// </summary>
    public class ModuleInformationCollection : List<ModuleInformation>
    {
    }
}
