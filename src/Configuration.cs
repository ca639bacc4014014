namespace EvlaRix
{
    /// <summary>
    /// The admin site's settings under the name that EvlaRix's pages use: VerticalPlatform.Admin.Web.Configuration.Configuration.
    /// </summary>
    public class Configuration : VerticalPlatform.Admin.Web.Configuration.Configuration
    {
    }
}
