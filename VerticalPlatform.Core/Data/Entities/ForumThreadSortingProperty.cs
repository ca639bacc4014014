namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// What a forum thread list module sorts its threads by (settings ForumThreadListDefaultSortingProperty and ForumThreadListSortingProperties).
    /// </summary>
    public enum ForumThreadSortingProperty
    {
        NotSet = 0,
        Title = 1,
        CreatedDate = 2,
        PostCount = 3,
        LastPostDate = 4
    }
}
