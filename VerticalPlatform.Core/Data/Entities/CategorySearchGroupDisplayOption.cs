namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// Where a category's search group shows: flags of CategorySearchGroup.DisplayOptions; Matrix and Compare are the names AddEditSearchGroup uses.
    /// </summary>
    public enum CategorySearchGroupDisplayOption
    {
        ShowInMatrix = 1,
        ShowInComparePage = 2,
        Matrix = ShowInMatrix,
        Compare = ShowInComparePage
    }
}
