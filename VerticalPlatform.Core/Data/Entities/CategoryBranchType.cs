namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// The kind of a parent to child category link; the value is category_branch.branch_type_id.
    /// </summary>
    public enum CategoryBranchType
    {
        Branch = 1,
        MasterClassificationBranch = 2,
        SubjectCategoryBranch = 3
    }
}
