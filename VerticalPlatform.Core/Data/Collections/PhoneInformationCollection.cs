using System.Collections.Generic;
using VerticalPlatform.Core.Data.CompositeEntities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of PhoneInformation entities.
    /// </summary>
    public class PhoneInformationCollection : List<PhoneInformation>
    {
    }
}
