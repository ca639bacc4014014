namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// The two contents of a campaign's e-mail: its HTML and its text template.
    /// </summary>
    public enum EmailContentType
    {
        Html = 1,
        Text = 2
    }
}
