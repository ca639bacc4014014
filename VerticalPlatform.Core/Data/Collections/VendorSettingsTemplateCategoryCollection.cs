using System;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of VendorSettingsTemplateCategory entities.
    /// </summary>
    [Serializable]
    public class VendorSettingsTemplateCategoryCollection : EntityCollection<VendorSettingsTemplateCategory>
    {
    }
}
