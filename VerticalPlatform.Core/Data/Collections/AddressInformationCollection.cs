using System.Collections.Generic;
using VerticalPlatform.Core.Data.CompositeEntities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of AddressInformation entities.
    /// </summary>
    public class AddressInformationCollection : List<AddressInformation>
    {
    }
}
