using System.Collections.Generic;

namespace VerticalPlatform.Core.Helpers
{
    /// <summary>
    /// Helpers for the parameters of content.
    /// </summary>
    public static class ParameterHelper
    {
        /// <summary>
        /// The text that a page shows for the key of a parameter setting.
        /// </summary>
        public static string GetParameterSettingText(string settingKey)
        {
            switch (settingKey)
            {
                case "IncludeInTitleAndDesc":
                    return "Include in title and description";
                case "IncludeInHeadingTag":
                    return "Include in heading tag";
                default:
                    return settingKey;
            }
        }

        /// <summary>
        /// The properties of a product display status (ProductDisplayStatus) that the product display status task applies to its
        /// product when the status starts and ends.
        /// </summary>
        public static List<string> GetProductUpdateProperties()
        {
            return new List<string> { "NewRank", "SearchRank" };
        }
    }
}
