namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// The bulk e-mail providers that send the campaigns (email_provider_id). The campaign type dialog offers Invalid and then
    /// chooses its bulk e-mail type's provider, WiredMinds, the one provider: the two names are one value.
    /// </summary>
    public enum EmailProvider
    {
        WiredMinds = 1,
        Invalid = WiredMinds
    }
}
