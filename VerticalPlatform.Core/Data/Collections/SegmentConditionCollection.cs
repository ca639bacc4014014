using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of SegmentCondition entities.
    /// </summary>
    public class SegmentConditionCollection : List<SegmentCondition>
    {
    }
}
