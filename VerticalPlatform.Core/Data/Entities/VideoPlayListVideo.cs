namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A video of a video playlist module, kept as JSON in its setting VideoPLayListVideoList.
    /// </summary>
    public class VideoPlayListVideo
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string Image { get; set; }
    }
}
