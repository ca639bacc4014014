using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of Salutation entities.
    /// </summary>
    public class SalutationCollection : List<Salutation>
    {
    }
}
