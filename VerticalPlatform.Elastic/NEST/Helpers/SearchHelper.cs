using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Elastic.Core.QueryBuilders.Parameter;

namespace VerticlePlatform.ElasticSearch.NEST.Helpers
{
    /// <summary>
    /// The names that the admin pages show for the search index's list types, navigation levels and product fields.
    /// </summary>
    public static class SearchHelper
    {
        public static string GetSearchGroupDisplayMethod(VerticalPlatform.Elastic.Core.Data.Entities.ListType listType)
        {
            return GetSearchGroupDisplayMethod((ListType)(int)listType);
        }

        public static string GetSearchGroupDisplayMethod(ListType listType)
        {
            switch (listType)
            {
                case ListType.SearchOptionList:
                    return "Link List";
                case ListType.AlphabeticalIndex:
                    return "Alphabetical Index";
                case ListType.Checkbox:
                    return "Check Boxes";
                case ListType.OnMultipleChecked:
                    return "Check Boxes (multiple)";
                default:
                    return string.Empty;
            }
        }

        public static string GetSearchGroupNavigationLevel(NavigationLevel navigationLevel)
        {
            switch (navigationLevel)
            {
                case NavigationLevel.Primary:
                    return "Heading (primary)";
                case NavigationLevel.Secondary:
                    return "Item (secondary)";
                case NavigationLevel.None:
                    return "Section (none)";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// The name that a page shows for a product field.
        /// </summary>
        public static string GetProductSearchFieldName(ProductSearchField field)
        {
            return "Product " + field.ToString();
        }

        /// <summary>
        /// The name under which a search aspect keeps a product field: the field's own name.
        /// </summary>
        public static string GetProductSearchFieldValue(ProductSearchField field)
        {
            return field.ToString();
        }
    }
}
