using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Helpers
{
    /// <summary>
    /// The names that the admin shows for the platform's enum values.
    /// </summary>
    public static class EnumHelper
    {
        public static string GetRegionTypeName(RegionType regionType)
        {
            return regionType == RegionType.State ? "State" : "Country";
        }
    }
}
