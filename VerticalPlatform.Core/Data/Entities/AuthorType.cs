namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// Kinds of authors.
    /// </summary>
    public enum AuthorType
    {
        Author = 0,
        Speaker = 1
    }
}
