using System;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of Specification entities.
    /// </summary>
    [Serializable]
    public class SpecificationCollection : EntityCollection<Specification>
    {
    }
}
