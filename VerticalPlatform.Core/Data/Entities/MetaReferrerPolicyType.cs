namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// The referrer policy that a page's referrer meta tag states (content_metadata.referrer_type); None states none.
    /// </summary>
    public enum MetaReferrerPolicyType
    {
        None = 0,
        NoReferrer = 1,
        NoReferrerWhenDowngrade = 2,
        Origin = 3,
        OriginWhenCrossOrigin = 4,
        SameOrigin = 5,
        StrictOrigin = 6,
        StrictOriginWhenCrossOrigin = 7,
        UnsafeUrl = 8
    }
}
