namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// Sizes of a content image; the value is the size that the media server makes.
    /// </summary>
    public enum ThumbImagesSize
    {
        Small,
        Template,
        Medium,
        Large
    }
}
