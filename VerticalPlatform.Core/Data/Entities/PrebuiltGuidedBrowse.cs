namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A permutation of a browse's options that the prebuild task made (table prebuilt_guided_browse): the options that name it, all the options it narrows to and its product count.
    /// </summary>
    public class PrebuiltGuidedBrowse
    {
        public int Id { get; set; }

        public GuidedBrowseType GuidedBrowseType { get; set; }

        public int GuidedBrowseId { get; set; }

        public string GuidedBrowseSearchOptions { get; set; }

        public string AllSearchOptionIds { get; set; }

        public int ProductCount { get; set; }
    }
}
