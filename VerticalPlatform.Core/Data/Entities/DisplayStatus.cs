namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// Display status of a matrix element (product, category, specification ...).
    /// </summary>
    public enum DisplayStatus
    {
        All = 1,
        Display = 2,
        DisplayWithDisable = 3,
        Displayed = 4,
        Hide = 5,
        Inherit = 6,
        Inherited = 7,
        InheritedParentStatus = 8,
        NotSet = 9,
        Show = 10
    }
}
