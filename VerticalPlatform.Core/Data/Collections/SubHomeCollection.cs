using System;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of SubHome entities.
    /// </summary>
    [Serializable]
    public class SubHomeCollection : EntityCollection<SubHome>
    {
    }
}
