using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of RequestIPGroup entities.
    /// </summary>
    public class RequestIPGroupCollection : List<RequestIPGroup>
    {
    }
}
