using System.Collections.Generic;
using VerticalPlatform.Core.Data.CompositeEntities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of EmailInformation entities.
    /// </summary>
    public class EmailInformationCollection : List<EmailInformation>
    {
    }
}
