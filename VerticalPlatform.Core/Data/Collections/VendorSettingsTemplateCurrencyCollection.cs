using System;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of VendorSettingsTemplateCurrency entities.
    /// </summary>
    [Serializable]
    public class VendorSettingsTemplateCurrencyCollection : EntityCollection<VendorSettingsTemplateCurrency>
    {
    }
}
