using System.Collections.Generic;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A list of ApplicationMessage entities.
    /// </summary>
    public class ApplicationMessageCollection : List<ApplicationMessage>
    {
    }
}
