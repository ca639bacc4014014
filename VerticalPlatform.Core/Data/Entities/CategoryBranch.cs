namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A link from a parent category (CategoryId) to a sub-category (SubcategoryId), table category_branch.
    /// </summary>
    public class CategoryBranch
    {
        public int Id { get; set; }

        public int CategoryId { get; set; }

        public int SubcategoryId { get; set; }

        public CategoryBranchType BranchType { get; set; }

        public bool Enabled { get; set; }

        public bool Hidden { get; set; }

        public int SortOrder { get; set; }

        public string DisplayName { get; set; }

        public bool DisplayInDigestView { get; set; }

        public string JumpPageDisplayName { get; set; }
    }
}
