/*
 * Gathers the names of module instance settings as compile-time constants, each equal to its own
 * identifier. Code that reads or writes a module_instance_setting row, or switches on a setting
 * name in case labels, then uses one shared spelling.
 */
namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// The names under which module instance settings are saved (module_instance_setting.setting_name), used in case labels.
    /// </summary>
    public static class ModuleInstanceSettingName
    {
        /// <summary>
        /// Being const, these strings are copied into calling assemblies at compile time, so a
        /// changed value takes effect only after every assembly that uses it is rebuilt.
        /// </summary>
        public const string ContainerDisplayFirstModuleTitle = "ContainerDisplayFirstModuleTitle";

        public const string ContainerDisplayTitle = "ContainerDisplayTitle";

        public const string DisplayDeleteNewsletter = "DisplayDeleteNewsletter";

        public const string DisplayDeleteOptin = "DisplayDeleteOptin";

        public const string DisplayDeleteTechnology = "DisplayDeleteTechnology";

        public const string EnableLinkForFeaturedVendors = "EnableLinkForFeaturedVendors";

        public const string EnableLinkForMinimizedVendors = "EnableLinkForMinimizedVendors";

        public const string EnableLinkForNoneRankedVendors = "EnableLinkForNoneRankedVendors";

        public const string EnableLinkForStandardVendors = "EnableLinkForStandardVendors";

        public const string ForumUserProfilePageSize = "ForumUserProfilePageSize";

        public const string ForumUserProfilePagingOnTop = "ForumUserProfilePagingOnTop";

        public const string NewsletterPrerequisiteFieldId = "NewsletterPrerequisiteFieldId";

        public const string OptinPrerequisiteFieldId = "OptinPrerequisiteFieldId";

        /// <summary>
        /// The value matches the identifier letter for letter and is the key stored in the
        /// database, so changing its spelling would stop it matching rows already saved under it.
        /// </summary>
        public const string ProdcutSpecificationOpenLeadFormPopup = "ProdcutSpecificationOpenLeadFormPopup";

        public const string ProdcutSpecificationRedirectToVendorDetail = "ProdcutSpecificationRedirectToVendorDetail";

        public const string ProductDetailSpecificationPriceLabelHelpText = "ProductDetailSpecificationPriceLabelHelpText";

        public const string ProductDetailSpecificationPriceLabelText = "ProductDetailSpecificationPriceLabelText";

        public const string SchemaType = "SchemaType";

        public const string TechnologyPrerequisiteFieldId = "TechnologyPrerequisiteFieldId";
    }
}
