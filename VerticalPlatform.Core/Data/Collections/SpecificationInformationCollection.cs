using System.Collections.Generic;
using VerticalPlatform.Core.Data.CompositeEntities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of SpecificationInformation entities.
    /// </summary>
    public class SpecificationInformationCollection : List<SpecificationInformation>
    {
    }
}
