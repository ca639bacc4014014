namespace VerticalPlatform.Core.Data.Dao.Implementations
{
    /// <summary>
    /// A page of the admin user list: name filters, sort, the 1-based rows StartIndex to EndIndex, and the site (null: all).
    /// </summary>
    public class AdminUserListQueryParameter
    {
        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string SortColumn { get; set; }

        public string SortOrder { get; set; }

        public int StartIndex { get; set; }

        public int EndIndex { get; set; }

        public int? SiteId { get; set; }
    }
}
