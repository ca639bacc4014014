namespace EvlaRix.Platform.Media
{
    /// <summary>
    /// The order of the media site manager's files (kept in its view state).
    /// </summary>
    public enum MediaSiteSortBy
    {
        FileName
    }
}
