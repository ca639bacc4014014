namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// The browse a search group belongs to (the gbtype of the dialogs): a guided browse or a fixed guided browse. MultipleChoice and FixedMulitpleChoice are the names their lists use.
    /// </summary>
    public enum GuidedBrowseType
    {
        GuidedBrowse = 1,
        FixedGuidedBrowse = 2,
        MultipleChoice = GuidedBrowse,
        FixedMulitpleChoice = FixedGuidedBrowse
    }
}
