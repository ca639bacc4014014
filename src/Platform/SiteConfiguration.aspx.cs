/*
 * Read-only status page that shows the admin application's configuration next to the public
 * site's. The admin details come from web.config app settings and the connection string, the
 * executing assembly's file time, and the "Version" metadata entry. The public details come from a
 * single GetConfigurations call on a VpFileService client. Both sections are filled on every load.
 */
using System;
using System.Reflection;
using System.IO;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Core;
using System.Web.Configuration;
using EvlaRix.VpFileServiceReference;

namespace EvlaRix.Platform
{
    public partial class SiteConfiguration : PageBase
    {
        private ApplicationService _applicationService = ServiceFactory.CreateService<ApplicationService>();
        
        protected override AdminSubsystem Subsystem
        {
            get
            {
                return AdminSubsystem.Dashboard;
            }
        }

        protected override AdminOperation Operation
        {
            get
            {
                return AdminOperation.Read;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            DisplayAdminConfiguration();
            DisplayPublicConfiguration();
        }

        private void DisplayAdminConfiguration()
        {
            // Raw app-setting values are shown as they are; a missing key leaves the literal
            // empty.
            ltlAdminAppVersion.Text = WebConfigurationManager.AppSettings["Version"];
            ltlAdminCacheEnabled.Text = WebConfigurationManager.AppSettings["InterceptionEnabled"];
            // Only the catalog name taken from the connection string is displayed, not the
            // connection string itself.
            ltlAdminDbName.Text = GetDataBaseName(WebConfigurationManager.ConnectionStrings["VerticalPlatform"].ConnectionString);
            DisplayDbDetail();            
            ltlAdminAppBuildDate.Text = GetAdminBuildDate();
            // With no URL configured, the link gets placeholder text and no target.
            if (!string.IsNullOrEmpty(WebConfigurationManager.AppSettings["RemoteCacheServiceUrl"]))
            {
                lnkRemoteCacheURL.Text = WebConfigurationManager.AppSettings["RemoteCacheServiceUrl"];
                lnkRemoteCacheURL.NavigateUrl = WebConfigurationManager.AppSettings["RemoteCacheServiceUrl"];
            }
            else
            {
                lnkRemoteCacheURL.Text = "No URL available";
            }
            // Joins the address and port as "address:port"; a missing setting leaves its side
            // empty, so two missing settings show just ":".
            esServerUrlAdmin.Text = string.Format("{0}:{1}", WebConfigurationManager.AppSettings["VerticalPlatform.ElasticSearch.SearchProvider.ServerAddress"], WebConfigurationManager.AppSettings["VerticalPlatform.ElasticSearch.SearchProvider.ServerPort"]);
            string serverUrl = WebConfigurationManager.AppSettings["VerticalPlatform.SchedulerService.WcfService.BaseUrl"];
            if (!string.IsNullOrEmpty(serverUrl))
            {
                // Only the host part of the scheduler base URL is shown, without scheme, port or
                // path.
                Uri serverUri = new Uri(serverUrl);
                schedulerServiceServer.Text = serverUri.Host;
            }
            else
            {
                schedulerServiceServer.Text = "Server not configured";
            }

        }

        private string GetDataBaseName(string connectionString)
        {
            string dbName = string.Empty;
            // Captures letters, digits, underscores and dots after "Initial Catalog=" and needs a
            // following semicolon. "Initial Catalog=Main_Db;" yields Main_Db, while a catalog at
            // the very end with no semicolon gives no match and an empty name.
            Regex regex = new Regex(@"Initial Catalog=([a-zA-Z0-9_\.]*);");
            Match match = regex.Match(connectionString);
            if (match != null && match.Groups.Count == 2)
            {
                dbName = match.Groups[1].Value;
            }

            return dbName;
        }

        private string GetAdminBuildDate()
        {
            Assembly adminApp = Assembly.GetExecutingAssembly();
            // The last write time of the executing assembly's file stands in as the build date,
            // formatted with invariant culture.
            FileInfo fileInfo = new FileInfo(adminApp.Location);
            return fileInfo.LastWriteTime.ToString(CultureInfo.InvariantCulture);
        }

        private void DisplayDbDetail()
        {

            Metadata metaData = _applicationService.GetMetadata("Version");

            // Without a "Version" metadata row, both database labels keep whatever text the markup
            // gives them.
            if (metaData != null)
            {
                ltlDbVersion.Text = metaData.Value;
                ltlDbModified.Text = metaData.Modified.ToString();
            }
        }

        private void DisplayPublicConfiguration()
        {
            // A new service client is created on each load, and the returned values are copied
            // into the literals as they are.
            VpFileService pubSiteConfiguration = new VpFileService();

            ConfigInformation configuration = pubSiteConfiguration.GetConfigurations();

            ltlPublicAppVersion.Text = configuration.Version;
            ltlPublicSmtp.Text = configuration.SmtpServer;
            ltlPublicBuildDate.Text = configuration.LastModified;
            ltlPublicCacheEnabled.Text = configuration.InterceptionEnabled;
            esServerUrl.Text = configuration.ElasticSearchServerUrl;

            // Decrypt DB Name to Display
            ltlPublicDbName.Text = SecurityManager.Decrypt(configuration.Database);
        }
    }
}
