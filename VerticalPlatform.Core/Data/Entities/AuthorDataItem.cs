namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// Author details that an article type shows, in the order of its AuthorDisplaySettings parameter.
    /// </summary>
    public enum AuthorDataItem
    {
        None = 0,
        Title = 1,
        FirstName = 2,
        LastName = 3,
        Organization = 4,
        Position = 5,
        Department = 6,
        Degree = 7,
        SpeakerTitle = 8,
        Email = 9,
        Country = 10,
        ProfileHtml = 11
    }
}
