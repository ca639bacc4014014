using System.Collections.Generic;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A list of PredefinedPageModule entities.
    /// </summary>
    public class PredefinedPageModuleCollection : List<PredefinedPageModule>
    {
    }
}
