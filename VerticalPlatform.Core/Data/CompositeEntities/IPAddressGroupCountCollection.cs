using System.Collections.Generic;

namespace VerticalPlatform.Core.Data.CompositeEntities
{
    /// <summary>
    /// A list of IPAddressGroupCount items.
    /// </summary>
    public class IPAddressGroupCountCollection : List<IPAddressGroupCount>
    {
    }
}
