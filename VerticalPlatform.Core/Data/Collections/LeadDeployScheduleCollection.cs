using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of LeadDeploySchedule entities.
    /// </summary>
    public class LeadDeployScheduleCollection : List<LeadDeploySchedule>
    {
    }
}
