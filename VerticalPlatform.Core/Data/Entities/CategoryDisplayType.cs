namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// How a category's browse is built: Rule is a fixed guided browse built by naming rules (the value of GuidedBrowseType.FixedGuidedBrowse).
    /// </summary>
    public enum CategoryDisplayType
    {
        MultipleChoice = 1,
        Rule = 2
    }
}
