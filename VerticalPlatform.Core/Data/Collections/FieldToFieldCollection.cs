using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of FieldToField entities.
    /// </summary>
    public class FieldToFieldCollection : List<FieldToField>
    {
    }
}
