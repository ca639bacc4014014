namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// Where a fixed guided browse link shows in a product directory: Id is the link's search option ids, Column and Index its place.
    /// </summary>
    public class FixedGuidedBrowseProductDirectorySetting
    {
        public string Id { get; set; }

        public string Title { get; set; }

        public int Column { get; set; }

        public int? Index { get; set; }
    }
}
