/*
 * Numbers the kinds of resource an article section can hold, each with a fixed value.
 */
namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// Kinds of resources of an article section.
    /// </summary>
    public enum ResourceType
    {
        /// <summary>
        /// The values run from 1 to 15 with no gaps, so 0 names no member.
        /// </summary>
        ProductList = 1,
        Image = 2,
        Link = 3,
        Media = 4,
        EmailCapture = 5,
        Flash = 6,
        BulkEmail = 7,
        GoogleMap = 8,
        LinkedInShare = 9,
        StatsApplet = 10,
        Text = 11,
        AutomatedCourse = 12,
        ElectronicSignature = 13,
        TwitterIcon = 14,
        HTMLWidget = 15
    }
}
