using System;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of VendorSettingsTemplate entities.
    /// </summary>
    [Serializable]
    public class VendorSettingsTemplateCollection : EntityCollection<VendorSettingsTemplate>
    {
    }
}
