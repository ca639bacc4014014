namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// What an article list module shows of each article; the settings keep the chosen values, comma separated.
    /// None and Version are not offered.
    /// </summary>
    public enum ArticleListDisplaySetting
    {
        None = 0,
        Title = 1,
        ShortTitle = 2,
        Synopsis = 3,
        Thumbnail = 4,
        DatePublished = 5,
        AuthorName = 6,
        AuthorTitle = 7,
        AuthorOrganization = 8,
        AuthorDegree = 9,
        ArticleType = 10,
        VideoLength = 11,
        Version = 12
    }
}
