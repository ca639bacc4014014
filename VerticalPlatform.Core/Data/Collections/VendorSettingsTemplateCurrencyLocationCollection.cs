using System;
using VerticalPlatform.Core.Data.CompositeEntities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of VendorSettingsTemplateCurrencyLocation entities.
    /// </summary>
    [Serializable]
    public class VendorSettingsTemplateCurrencyLocationCollection : EntityCollection<VendorSettingsTemplateCurrencyLocation>
    {
    }
}
