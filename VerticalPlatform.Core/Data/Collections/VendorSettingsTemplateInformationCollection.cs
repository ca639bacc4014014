using System;
using VerticalPlatform.Core.Data.CompositeEntities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of VendorSettingsTemplateInformation entities.
    /// </summary>
    [Serializable]
    public class VendorSettingsTemplateInformationCollection : EntityCollection<VendorSettingsTemplateInformation>
    {
    }
}
