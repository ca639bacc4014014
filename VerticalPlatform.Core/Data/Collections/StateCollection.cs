using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of State entities.
    /// </summary>
    public class StateCollection : List<State>
    {
    }
}
