using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of FieldOption entities.
    /// </summary>
    public class FieldOptionCollection : List<FieldOption>
    {
    }
}
