using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Entities;
using System.Globalization;
using EvlaRix.Helpers;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Caching;
using VerticalPlatform.Core.Caching;

namespace EvlaRix.Platform
{
    public partial class CacheManager : PageBase
    {
        #region Properties

        /// <summary>
        /// Gets operating subsystem.
        /// </summary>
        /// <value>The subsystem.</value>
        protected override AdminSubsystem Subsystem
        {
            get { return AdminSubsystem.Application; }
        }

        /// <summary>
        /// Gets current admin operation.
        /// </summary>
        /// <value>The operation.</value>
        protected override AdminOperation Operation
        {
            get { return AdminOperation.View; }
        }

        #endregion

        #region Events

        /// <summary>
        ///  Handles the Click event of the btnClearMinifierOutputCache control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected void btnClearMinifierOutputCache_Click(object sender, EventArgs e)
        {
            RemoteCacheManager remoteCacheManager = new RemoteCacheManager();
            remoteCacheManager.ClearMinifierOutputCache();
            NotifyHelper.SetMessage("Output cache cleared.", "ok");
        }
        /// <summary>
        /// Handles the Click event of the btnClearCache control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected void btnClearCache_Click(object sender, EventArgs e)
        {
            //Cache data cached on web server.
            VerticalPlatform.Caching.Cache.Instance.Clear();

            //Cache data cached on database server.
            RemoteCacheManager remoteCacheManager = new RemoteCacheManager();
            remoteCacheManager.ClearCache();

            NotifyHelper.SetMessage("Data cache cleared.", "ok");
        }

        /// <summary>
        /// Handles the Click event of the btnClearTemporaryFolder control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected void btnClearTemporaryFolder_Click(object sender, EventArgs e)
        {
            FileUploadHelper.ClearTemporaryFolder();
            NotifyHelper.SetMessage("Temporary files cleared.", "ok");
        }

        /// <summary>
        /// Handles the Click event of the btnRegenerate control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected void btnRegenerate_Click(object sender, EventArgs e)
        {
            ApplicationService applicationService = ServiceFactory.CreateService<ApplicationService>();

            ApplicationSetting applicationSetting = applicationService.GetApplicationSetting("ApplicationCacheRandomKey");

            if (applicationSetting == null)
            {
                applicationSetting = new ApplicationSetting();
                applicationSetting.Name = "ApplicationCacheRandomKey";
                applicationSetting.Enabled = true;
            }

            applicationSetting.Value = DateTime.Now.ToString("yyyyMMddhhmmss", CultureInfo.InvariantCulture);
            applicationService.SaveApplicationSetting(applicationSetting);
            NotifyHelper.SetMessage("Output cache expiration key regenerated.", "ok");
        }

        /// <summary>
        /// Handles the Click event of the btnRemoveSiteMapBuilder control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected void btnRemoveSiteMapBuilder_Click(object sender, EventArgs e)
        {
            RemoteCacheManager remoteCacheManager = new RemoteCacheManager();
            remoteCacheManager.RemoveSiteMapBuilder(VerticalPlatform.Admin.Web.AdminContext.Current.Site.Id);
            NotifyHelper.SetMessage("SiteMap builder removed for site.", "ok");
        }

        /// <summary>
        /// Handles the Click event of the btnClearSiteMapBuilders control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected void btnClearSiteMapBuilders_Click(object sender, EventArgs e)
        {
            RemoteCacheManager remoteCacheManager = new RemoteCacheManager();
            remoteCacheManager.ClearSiteMapBuilders();
            NotifyHelper.SetMessage("SiteMap builders cleared.", "ok");
        }


        #endregion
    }
}
