namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// Where a category's search group shows: flags of CategorySearchGroup.DisplayOptions.
    /// </summary>
    public enum CategorySearchGroupDisplayOption
    {
        ShowInMatrix = 1,
        ShowInComparePage = 2
    }
}
