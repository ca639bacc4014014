using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of FieldOptionToFieldOption entities.
    /// </summary>
    public class FieldOptionToFieldOptionCollection : List<FieldOptionToFieldOption>
    {
    }
}
