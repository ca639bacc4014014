using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of PredefinedPage entities.
    /// </summary>
    public class PredefinedPageCollection : List<PredefinedPage>
    {
    }
}
