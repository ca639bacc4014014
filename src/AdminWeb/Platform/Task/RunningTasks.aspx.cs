/*
 * Backs a page in the task subsystem with one button that switches the application setting
 * "SchedularServiceSpawnTaskStatus" between "True" and "False" and labels itself from that
 * setting. On the first request the label comes from the stored value. On a click the setting is
 * read again, flipped, saved, and the label is updated from the saved value. RefreshInterval
 * exposes a refresh interval read from the app settings.
 */
using System;
using System.Configuration;
using System.Globalization;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;

namespace EvlaRix.Platform.Task
{
    public class RunningTasks : PageBase
    {
        private const string StartSpawnString = "Spawn New Tasks";
        private const string StopSpawnString = "Stop Spawning Tasks";
        private readonly ApplicationService _applicationService = ServiceFactory.CreateService<ApplicationService>();
        protected Button spawnToggle;

        protected override AdminSubsystem Subsystem
        {
            get { return AdminSubsystem.Task; }
        }

        protected override AdminOperation Operation
        {
            get { return AdminOperation.None; }
        }

        /// <summary>
        /// Returns the raw string from the app settings, which is null when the key is absent.
        /// </summary>
        public String RefreshInterval
        {
            get
            {
                return ConfigurationManager.AppSettings["VerticalPlatform.AdminWeb.RunningTasks.RefreshInterval"];
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!IsPostBack)
            {
                SetButtonText();
            }
        }

        /// <summary>
        /// Reads the stored value instead of the button text, so the flip is based on what is saved
        /// at that moment.
        /// </summary>
        protected void spawnToggle_Click(object sender, EventArgs e)
        {
            var setting = _applicationService.GetApplicationSetting("SchedularServiceSpawnTaskStatus");
            // Compares against true.ToString(InvariantCulture), which is "True". So "True" becomes
            // "False", while any other value, including "False", "true" or null, becomes "True".
            setting.Value = setting.Value == true.ToString(CultureInfo.InvariantCulture) ? false.ToString(CultureInfo.InvariantCulture) : true.ToString(CultureInfo.InvariantCulture);
            _applicationService.SaveApplicationSetting(setting);
            SetButtonText(setting);
        }

        private void SetButtonText()
        {
            var setting = _applicationService.GetApplicationSetting("SchedularServiceSpawnTaskStatus");
            SetButtonText(setting);
        }

        /// <summary>
        /// "True" means spawning is on, so the button offers to stop it; every other value shows
        /// the start label.
        /// </summary>
        private void SetButtonText(ApplicationSetting setting)
        {
            if (setting.Value == true.ToString(CultureInfo.InvariantCulture))
            {
                spawnToggle.Text = StopSpawnString;
            }
            else
            {
                spawnToggle.Text = StartSpawnString;
            }
        }
    }
}
