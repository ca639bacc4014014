using System;
using System.ComponentModel;
using System.Reflection;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;

namespace VerticalPlatform.Core.Web.UI.Extensions
{
    /// <summary>
    /// Display names of enum values for the admin's lists.
    /// </summary>
    public static class EnumExtensions
    {
        /// <summary>
        /// The value's Description attribute, else its name.
        /// </summary>
        public static string DisplayName(this Enum value)
        {
            FieldInfo field = value.GetType().GetField(value.ToString());
            DescriptionAttribute description = field == null ? null : (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
            return description == null ? value.ToString() : description.Description;
        }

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

        /// <summary>
        /// The rank's name on the site: the value of the site's parameter of the type when the site has one, else the rank's display name;
        /// for a vendor's sponsored products (ParameterType.Vendor), the site's featured names (EnumHelper.GetRankDisplayName).
        /// </summary>
        public static string DisplayName(this Rank rank, ParameterType parameterType, int siteId)
        {
            if (parameterType == ParameterType.Vendor)
            {
                return EnumHelper.GetRankDisplayName(rank, siteId);
            }

            VerticalPlatform.Core.Data.Entities.Parameters.SiteParameter parameter = new VerticalPlatform.Core.Services.SiteService().GetSiteParameter(siteId, parameterType);
            return parameter == null || string.IsNullOrEmpty(parameter.ParameterValue) ? ((Enum)rank).DisplayName() : parameter.ParameterValue;
        }
    }
}
