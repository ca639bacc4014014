using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of RapidLog entities.
    /// </summary>
    public class RapidLogCollection : List<RapidLog>
    {
    }
}
