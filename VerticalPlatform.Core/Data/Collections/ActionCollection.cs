using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of Action entities.
    /// </summary>
    public class ActionCollection : List<Action>
    {
    }
}
