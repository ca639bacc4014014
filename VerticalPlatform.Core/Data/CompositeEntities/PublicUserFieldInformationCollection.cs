using System.Collections.Generic;

namespace VerticalPlatform.Core.Data.CompositeEntities
{
    /// <summary>
    /// A list of PublicUserFieldInformation items.
    /// </summary>
    public class PublicUserFieldInformationCollection : List<PublicUserFieldInformation>
    {
    }
}
