using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of PredefinedField entities.
    /// </summary>
    public class PredefinedFieldCollection : List<PredefinedField>
    {
    }
}
