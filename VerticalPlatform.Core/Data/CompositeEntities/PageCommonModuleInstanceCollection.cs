using System.Collections.Generic;

namespace VerticalPlatform.Core.Data.CompositeEntities
{
    /// <summary>
    /// A list of PageCommonModuleInstance entities.
    /// </summary>
    public class PageCommonModuleInstanceCollection : List<PageCommonModuleInstance>
    {
    }
}
