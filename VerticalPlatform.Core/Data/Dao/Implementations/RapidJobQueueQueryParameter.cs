namespace VerticalPlatform.Core.Data.Dao.Implementations
{
    /// <summary>
    /// A page of the Rapid job queue: the vendor (0: any) and action (empty: any), the sort column and order (ASC, DESC), and
    /// the 1-based rows StartIndex to EndIndex.
    /// </summary>
    public class RapidJobQueueQueryParameter
    {
        public int VendorId { get; set; }

        public string Action { get; set; }

        public string SortExpression { get; set; }

        public string SortOrder { get; set; }

        public int StartIndex { get; set; }

        public int EndIndex { get; set; }
    }
}
