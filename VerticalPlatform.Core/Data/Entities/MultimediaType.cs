namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// What a product's multimedia item shows.
    /// </summary>
    public enum MultimediaType
    {
        Image = 1,
        Video = 2
    }
}
