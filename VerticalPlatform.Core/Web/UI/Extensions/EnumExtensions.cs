using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;

namespace VerticalPlatform.Core.Web.UI.Extensions
{
    /// <summary>
    /// The names that the admin shows for enum values.
    /// </summary>
    public static class EnumExtensions
    {
        public static string DisplayName(this AuthorDataItem authorDataItem)
        {
            return EnumHelper.AuthorDisplaySettings(authorDataItem);
        }

        public static string DisplayName(this ThumbImagesSize size)
        {
            return EnumHelper.ToWords(size);
        }

        public static string ResourceTypeEnumText(this ResourceType resourceType)
        {
            return resourceType == ResourceType.HTMLWidget ? "HTML Widget" : EnumHelper.ToWords(resourceType);
        }
    }
}
