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
        None = NotSet,
        Preview = 5,
        Size30X30 = 6,
        Size200X200 = 7,
        Size500X500 = 8,
        Size960X720 = 9,
        Size2048X1080 = 10,
        MediumLowQuality = 11,
        MediumHighQuality = 12,
        Template = 13
    }
}
