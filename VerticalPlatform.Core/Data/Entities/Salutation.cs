namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A salutation of a user's name (table salutation).
    /// </summary>
    public class Salutation
    {
        public int Id { get; set; }

        public string Text { get; set; }
    }
}
