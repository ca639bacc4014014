using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of SegmentField entities.
    /// </summary>
    public class SegmentFieldCollection : List<SegmentField>
    {
    }
}
