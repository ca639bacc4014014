using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of Field entities.
    /// </summary>
    public class FieldCollection : List<Field>
    {
    }
}
