// Stand-in for the file server client's configuration report (EvlaRix.VpFileServiceReference.ConfigInformation).
namespace EvlaRix.VpFileServiceReference
{
    public class ConfigInformation
    {
        public string Version { get; set; }

        public string SmtpServer { get; set; }

        public string LastModified { get; set; }

        public string InterceptionEnabled { get; set; }

        public string ElasticSearchServerUrl { get; set; }

        /// <summary>
        /// The database name, encrypted (VerticalPlatform.Core.SecurityManager).
        /// </summary>
        public string Database { get; set; }
    }
}
