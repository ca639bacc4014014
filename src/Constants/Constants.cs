/*
 * Groups shared string constants: the text forms of true, false, 1, 0 and -1, the SQL words AND
 * and OR, a Select label and the SQL LIKE wildcard. It also holds display labels for listing
 * columns such as Product Id, Catalog Number, Featured Status, Search Rank and the start and end
 * dates.
 */
namespace EvlaRix
{
    public static class Constants
    {
        // Constants used by the programming model
        public const string True = "true";
        public const string False = "false";
        public const string One = "1";
        public const string Zero = "0";
        public const string AND = "AND";
        public const string OR = "OR";
        public const string MinusOne = "-1";
        public const string Select = "Select";
        public const string SqlLikeOperator = "%";

        #region Entity transform and search column formatter constants

        // value used by formatters
        public const string ProductId = "Product Id";
        public const string CatalogNumber = "Catalog Number";
        public const string FeaturedStatus = "Featured Status";
        public const string SearchRank = "Search Rank";
        public const string StartDate = "Start Date";
        public const string EndDate = "End Date";

        #endregion
    }
}
