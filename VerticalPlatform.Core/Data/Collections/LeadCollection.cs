using System;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of Lead entities.
    /// </summary>
    [Serializable]
    public class LeadCollection : EntityCollection<Lead>
    {
    }
}
