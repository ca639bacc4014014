/*
 * Admin page that shows the named application settings (site URL, bounce and mail-block values,
 * scores) in text boxes and writes edited values back. The settings collection is loaded lazily
 * through the ApplicationSettingCollection property and shared by every method here.
 * PopulateApplicationSettings copies values into the controls on the first request. On save,
 * GetApplicationSetting finds each known key by name, or appends a new enabled entry for it. The
 * loop then saves every entry in the collection. Because the lookups come first, any newly created
 * keys are part of that save loop.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using EvlaRix.Helpers;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Services;

namespace EvlaRix.Platform
{
    public partial class ApplicationSettings : PageBase
    {
        /// <summary>
        /// Holds the loaded settings for this page instance; stays null until the property below is
        /// first read.
        /// </summary>
        private ApplicationSettingCollection _applicationSettings;
        /// <summary>
        /// Service created once per page instance; used both to load the collection and to save
        /// each setting.
        /// </summary>
        private ApplicationService _applicationService = ServiceFactory.CreateService<ApplicationService>();
        /// <summary>
        /// Gets application settings.
        /// </summary>
        /// <value>The application setting collection.</value>
        public ApplicationSettingCollection ApplicationSettingCollection
        {
            get
            {
                // Loads the settings on first access only, so populate, lookup and save all work
                // on the same objects. If the service returns null, the next access queries it
                // again.
                if (_applicationSettings == null)
                {
                    _applicationSettings = _applicationService.GetApplicationSettings();
                }
                return _applicationSettings;
            }
        }
        /// <summary>
        /// Gets operating subsystem.
        /// </summary>
        /// <value>The subsystem.</value>
        protected override AdminSubsystem Subsystem { get { return AdminSubsystem.Application; } }
        /// <summary>
        /// Gets current admin operation.
        /// </summary>
        /// <value>The operation.</value>
        protected override AdminOperation Operation { get { return AdminOperation.View; } }

        /// <summary>
        /// Called when page load.
        /// </summary>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            Title = "Application Settings";

            // Loads values only on the first request. On a postback, Load runs before
            // btnSave_Click, so repopulating here would replace the user's edits with the stored
            // values before they could be saved.
            if (!IsPostBack)
            {
                PopulateApplicationSettings();
            }
        }

        /// <summary>
        /// Handles the Click event of the btnSave control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            // Writes all twenty keys from the text boxes and then persists the whole collection.
            SaveApplicationSettings();
        }

        /// <summary>
        /// Populates application settings.
        /// </summary>
        private void PopulateApplicationSettings()
        {
            // Names are matched case-sensitively. A setting whose name has no case is ignored. A
            // key with no stored setting leaves its text box at the markup default. If two
            // settings share a name, the later one in the collection fills the box.
            foreach (ApplicationSetting setting in ApplicationSettingCollection)
            {
                switch (setting.Name)
                {
                    case "AdminSiteUrl":
                        txtAdminWebsiteUrl.Text = setting.Value;
                        break;

                    case "GeneralBounce":
                        generalBounce.Text = setting.Value;
                        break;

                    case "SoftBounceGeneral":
                        softBounceGeneral.Text = setting.Value;
                        break;

                    case "SoftBounceDNSFailure":
                        softBounceDNSFailure.Text = setting.Value;
                        break;

                    case "SoftBounceMailboxFull":
                        // The key name and the control name differ here; keep them paired when
                        // renaming either one.
                        softBounceMailFull.Text = setting.Value;
                        break;

                    case "SoftBounceMessageSizeTooLarge":
                        softBounceMessageSizeTooLarge.Text = setting.Value;
                        break;

                    case "TransientBounce":
                        transientBounce.Text = setting.Value;
                        break;

                    case "MailBlockRelayDenied":
                        relayDenied.Text = setting.Value;
                        break;

                    case "MailBlockGeneral":
                        mailBlockGeneral.Text = setting.Value;
                        break;

                    case "MailBlockKnownSpammer":
                        knownSpammer.Text = setting.Value;
                        break;

                    case "MailBlockSpamDetected":
                        spamDetected.Text = setting.Value;
                        break;

                    case "EmailReceived":
                        emailReceived.Text = setting.Value;
                        break;

                    case "EmailOpened":
                        emailOpened.Text = setting.Value;
                        break;

                    case "LinkClicked":
                        linkClicked.Text = setting.Value;
                        break;

                    case "DailyDepreciation":
                        dailyDepreciation.Text = setting.Value;
                        break;

                    case "MaxScore":
                        maxScore.Text = setting.Value;
                        break;

                    case "OptOutScore":
                        optOutScore.Text = setting.Value;
                        break;

                    case "BounceButNoEmailAddressReturned":
                        bounceNoEmail.Text = setting.Value;
                        break;

                    case "ChallengeResponse":
                        challengeResponse.Text = setting.Value;
                        break;

                    case "UnsubscribeRequest":
                        unsubscribeRequestScore.Text = setting.Value;
                        break;
                }
            }
        }

        /// <summary>
        /// Saves application settings.
        /// </summary>
        private void SaveApplicationSettings()
        {

            // Each lookup returns the shared instance from the collection, so assigning Value
            // changes the collection in place. Values are copied as raw text with no numeric
            // check, even for the score fields.
            ApplicationSetting adminSiteUrl = GetApplicationSetting("AdminSiteUrl");
            adminSiteUrl.Value = txtAdminWebsiteUrl.Text;

            ApplicationSetting received = GetApplicationSetting("EmailReceived");
            received.Value = emailReceived.Text;

            ApplicationSetting emailOpenedSetting = GetApplicationSetting("EmailOpened");
            emailOpenedSetting.Value = emailOpened.Text;

            ApplicationSetting linkClickedSetting = GetApplicationSetting("LinkClicked");
            linkClickedSetting.Value = linkClicked.Text;

            ApplicationSetting dailyDepreciationSetting = GetApplicationSetting("DailyDepreciation");
            dailyDepreciationSetting.Value = dailyDepreciation.Text;

            ApplicationSetting generalBouceSetting = GetApplicationSetting("GeneralBounce");
            generalBouceSetting.Value = generalBounce.Text;

            ApplicationSetting softBouceGeneralSetting = GetApplicationSetting("SoftBounceGeneral");
            softBouceGeneralSetting.Value = softBounceGeneral.Text;

            ApplicationSetting softBouceDnsFailureSetting = GetApplicationSetting("SoftBounceDNSFailure");
            softBouceDnsFailureSetting.Value = softBounceDNSFailure.Text;

            ApplicationSetting softBouceMailFullSetting = GetApplicationSetting("SoftBounceMailboxFull");
            softBouceMailFullSetting.Value = softBounceMailFull.Text;

            ApplicationSetting softBouceMessageSizeTooLargeSetting = GetApplicationSetting("SoftBounceMessageSizeTooLarge");
            softBouceMessageSizeTooLargeSetting.Value = softBounceMessageSizeTooLarge.Text;

            ApplicationSetting transientBouceSetting = GetApplicationSetting("TransientBounce");
            transientBouceSetting.Value = transientBounce.Text;

            ApplicationSetting relayDeniedSetting = GetApplicationSetting("MailBlockRelayDenied");
            relayDeniedSetting.Value = relayDenied.Text;

            ApplicationSetting mailBlockGeneralSetting = GetApplicationSetting("MailBlockGeneral");
            mailBlockGeneralSetting.Value = mailBlockGeneral.Text;

            ApplicationSetting knownSpammerSetting = GetApplicationSetting("MailBlockKnownSpammer");
            knownSpammerSetting.Value = knownSpammer.Text;

            ApplicationSetting spamDetectedSetting = GetApplicationSetting("MailBlockSpamDetected");
            spamDetectedSetting.Value = spamDetected.Text;

            ApplicationSetting maxScoreSetting = GetApplicationSetting("MaxScore");
            maxScoreSetting.Value = maxScore.Text;

            ApplicationSetting optOutScoreSetting = GetApplicationSetting("OptOutScore");
            optOutScoreSetting.Value = optOutScore.Text;

            ApplicationSetting bounceNoEmailSetting = GetApplicationSetting("BounceButNoEmailAddressReturned");
            bounceNoEmailSetting.Value = bounceNoEmail.Text;

            ApplicationSetting challengeResponseSetting = GetApplicationSetting("ChallengeResponse");
            challengeResponseSetting.Value = challengeResponse.Text;

            ApplicationSetting unsubscribeRequestSetting = GetApplicationSetting("UnsubscribeRequest");
            unsubscribeRequestSetting.Value = unsubscribeRequestScore.Text;
            // Runs after all twenty lookups, so entries created by GetApplicationSetting are saved
            // as well.
            try
            {
                // Saves every entry in the collection, including settings this page does not show,
                // which keep their loaded values.
                foreach (ApplicationSetting setting in ApplicationSettingCollection)
                {
                    _applicationService.SaveApplicationSetting(setting);
                }
                NotifyHelper.SetMessage("Application settings saved.", "ok");
            }
            catch (DataException)
            {
                NotifyHelper.SetMessage("Application settings save failed.", "error");
            }

        }

        /// <summary>
        /// Gets application setting.
        /// </summary>
        /// <param name="settingKey">The setting key.</param>
        /// <returns>Application setting.</returns>
        private ApplicationSetting GetApplicationSetting(string settingKey)
        {
            // Linear scan for the first exact (ordinal) name match, repeated once per key on each
            // save.
            ApplicationSetting applicationSetting = ApplicationSettingCollection.Where(x => x.Name == settingKey).FirstOrDefault();
            if (applicationSetting == null)
            {
                // A missing key becomes a new enabled setting with a null Value until the caller
                // assigns one.
                applicationSetting = new ApplicationSetting();
                applicationSetting.Name = settingKey;
                applicationSetting.Enabled = true;
                // Adding the entry to the shared collection lets the save loop pick it up and lets
                // later lookups for the same key find it.
                ApplicationSettingCollection.Add(applicationSetting);
            }
            return applicationSetting;
        }
    }
}
