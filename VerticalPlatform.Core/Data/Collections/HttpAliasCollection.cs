using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of HttpAlias entities.
    /// </summary>
    public class HttpAliasCollection : List<HttpAlias>
    {
    }
}
