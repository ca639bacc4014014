namespace EvlaRix.Helpers
{
    /// <summary>
    /// The admin site's settings under the name that AddArticle uses (Helpers.Configuration): VerticalPlatform.Admin.Web.Configuration.Configuration.
    /// </summary>
    public class Configuration : VerticalPlatform.Admin.Web.Configuration.Configuration
    {
    }
}
