using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of Subsystem entities.
    /// </summary>
    public class SubsystemCollection : List<Subsystem>
    {
    }
}
