/*
 * Holds the setting names that module instance settings are stored under, as compile-time string
 * constants whose values are spelled exactly like the constant names. Because they are const, they
 * can serve as switch case labels, and a value must match the stored name character for character.
 */
namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// The names under which module instance settings are saved (module_instance_setting.setting_name), used in case labels.
    /// </summary>
    public static class ModuleSettingItem
    {
        /// <summary>
        /// A string switch compares ordinally and case-sensitively, so a stored name that differs
        /// from a value only in case matches no label.
        /// </summary>
        public const string ContainerDisplayFirstModuleTitle = "ContainerDisplayFirstModuleTitle";

        public const string ContainerDisplayTitle = "ContainerDisplayTitle";

        public const string ContainerPersistSelecteItem = "ContainerPersistSelecteItem";

        public const string DisplayAllVendorContactDetails = "DisplayAllVendorContactDetails";

        public const string DisplayProductCategories = "DisplayProductCategories";

        public const string ProfileUserFields = "ProfileUserFields";

        public const string SchemaType = "SchemaType";

        /// <summary>
        /// The SelectedProducts names are separate settings. Renaming a constant is harmless, but
        /// changing its value would stop it matching settings already saved under the old name.
        /// </summary>
        public const string SelectedProductsEnableClearAllButton = "SelectedProductsEnableClearAllButton";

        public const string SelectedProductsSelectPrompt = "SelectedProductsSelectPrompt";

        public const string SelectedProductsTitle = "SelectedProductsTitle";

        public const string ShowVerticalTabHeader = "ShowVerticalTabHeader";

        public const string SpecializedSearchCategories = "SpecializedSearchCategories";

        public const string SpecializedSearchCategoryModuleDescription = "SpecializedSearchCategoryModuleDescription";

        public const string TabContainerHeaderQuote = "TabContainerHeaderQuote";

        /// <summary>
        /// Each VendorDetail name is its own setting, read and written independently of the others.
        /// </summary>
        public const string VendorDetailFacebookText = "VendorDetailFacebookText";

        public const string VendorDetailGooglePlusText = "VendorDetailGooglePlusText";

        public const string VendorDetailLinkedInText = "VendorDetailLinkedInText";

        public const string VendorDetailShowCountryNameForLocalOffice = "VendorDetailShowCountryNameForLocalOffice";

        public const string VendorDetailTwitterText = "VendorDetailTwitterText";

        public const string VendorDetailYouTubeText = "VendorDetailYouTubeText";
    }
}
