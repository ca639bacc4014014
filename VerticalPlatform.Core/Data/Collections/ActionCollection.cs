using System;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of Action entities.
    /// </summary>
    [Serializable]
    public class ActionCollection : EntityCollection<Entities.Action>
    {
    }
}
