namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// The bulk e-mail providers that send the campaigns (email_provider_id).
    /// </summary>
    public enum EmailProvider
    {
        Invalid = 0,
        WiredMinds = 1
    }
}
