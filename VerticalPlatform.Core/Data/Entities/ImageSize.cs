namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// The sizes the media server makes of an image; the value is its width in pixels.
    /// </summary>
    public enum ImageSize
    {
        Thumbnail = 100
    }
}
