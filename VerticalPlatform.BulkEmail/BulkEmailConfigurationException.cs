namespace VerticalPlatform.BulkEmail
{
    /// <summary>
    /// Thrown when a provider's settings or a campaign's set-up keep a request from being sent.
    /// </summary>
    public class BulkEmailConfigurationException : BulkEmailException
    {
        public BulkEmailConfigurationException(string message)
            : base(message)
        {
        }
    }
}
