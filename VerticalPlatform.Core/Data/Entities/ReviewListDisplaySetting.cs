namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// What a review list module shows of each review (setting ReviewListDisplaySetting: the chosen values, comma separated).
    /// Disabled shows the reviews without images and date, so it excludes the image versions and PublishedDate.
    /// </summary>
    public enum ReviewListDisplaySetting
    {
        Disabled = 1,
        ImageV1 = 2,
        ImageV2 = 3,
        ImageV3 = 4,
        PublishedDate = 5
    }
}
