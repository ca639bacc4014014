using System;
using VerticalPlatform.Core.Data.CompositeEntities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of ContactInformation entities.
    /// </summary>
    [Serializable]
    public class ContactInformationCollection : EntityCollection<ContactInformation>
    {
    }
}
