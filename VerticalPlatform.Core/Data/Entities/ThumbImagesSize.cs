namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// Sizes of the images that the media server makes of an uploaded image; the value is image_size_id.
    /// </summary>
    public enum ThumbImagesSize
    {
        NotSet = 0,
        Small = 1,
        Medium = 2,
        Large = 3,
        MidiAndFeaturedAndOriginal = 4,
        Template = 5
    }
}
