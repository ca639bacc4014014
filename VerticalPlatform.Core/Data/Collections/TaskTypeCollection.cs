using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of task types.
    /// </summary>
    public class TaskTypeCollection : List<TaskType>
    {
    }
}
