using System.Collections.Generic;

namespace VerticalPlatform.Core.Data.CompositeEntities
{
    /// <summary>
    /// A list of TaskInformation.
    /// </summary>
    public class TaskInformationCollection : List<TaskInformation>
    {
    }
}
