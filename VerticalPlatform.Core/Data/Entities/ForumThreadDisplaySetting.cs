namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// What a forum thread list module shows of each thread (setting FourmThreadListDisplaySettings: the chosen values, comma separated).
    /// </summary>
    public enum ForumThreadDisplaySetting
    {
        NotSet = 0,
        Title = 1,
        Author = 2,
        CreatedDate = 3,
        PostCount = 4,
        LastPostDate = 5
    }
}
