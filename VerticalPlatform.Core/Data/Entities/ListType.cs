namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// How a fixed guided browse lists a search group's options; the values are those of VerticalPlatform.Elastic.Core.Data.Entities.ListType.
    /// </summary>
    public enum ListType
    {
        SearchOptionList = 1,
        AlphabeticalIndex = 2,
        Checkbox = 3,
        OnMultipleChecked = 4,
        Alphabetical = AlphabeticalIndex
    }
}
