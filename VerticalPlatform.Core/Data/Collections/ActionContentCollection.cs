using System;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of ActionContent entities.
    /// </summary>
    [Serializable]
    public class ActionContentCollection : EntityCollection<ActionContent>
    {
    }
}
