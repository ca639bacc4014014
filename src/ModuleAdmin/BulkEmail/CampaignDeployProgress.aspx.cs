/*
 * Runs a manual campaign deployment and streams each step's progress to the browser as styled HTML
 * lines. On load the page locks the campaign named in the query string. It then pulls recent
 * unsubscriptions and bounces from the provider into local opt-outs, rebuilds and batch-uploads
 * the recipient lists for each site, and schedules the send on the provider a few minutes ahead. A
 * deployment that raises a bulk-email error unlocks the campaign, puts it back to Approved, and
 * sends a failure notice. The lock must be taken before any provider call, and every message is
 * flushed as soon as it is written.
 */
#region Using

using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Transactions;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.BulkEmail;
using VerticalPlatform.BulkEmail.Interfaces;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;

#endregion

namespace EvlaRix.ModuleAdmin.BulkEmail
{
    public class CampaignDeployProgress : PageBase
    {
        #region Properties
        private BulkEmailService _bulkEmailService = ServiceFactory.CreateService<BulkEmailService>();
        private SiteService _siteService = ServiceFactory.CreateService<SiteService>();
        private UserService _userService = ServiceFactory.CreateService<UserService>();
        /// <summary>
        /// Message kinds passed to PrintMessage, which picks the background and text colour for
        /// each.
        /// </summary>
        private const int InfoMessage = 1;
        private const int WarnMessage = 2;
        private const int ErrorMessage = 3;
        /// <summary>
        /// Added to the current UTC time, so the provider is asked to send five minutes after
        /// scheduling.
        /// </summary>
        private const double SchedulingDelayInMinutes = 5.0;
        /// <summary>
        /// Negative on purpose: it is passed to AddDays, so the unsubscription check looks back 30
        /// days from now.
        /// </summary>
        private const int DaysOfInterest = -30;
        /// <summary>
        /// Progress lines are printed only when completion has grown by at least this many
        /// percentage points since the last printed line.
        /// </summary>
        private const int PercentageStepSize = 5;

        protected override AdminSubsystem Subsystem
        {
            get { return AdminSubsystem.Campaign; }
        }
        protected override AdminOperation Operation
        {
            get { return AdminOperation.Edit; }
        }
        #endregion

        #region Events
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Turning buffering off lets each PrintMessage reach the browser while the long
            // deployment is still running, instead of all at once at the end.
            Response.Buffer = false;
            Response.BufferOutput = false;

            RenderTitle();

            // A null result covers both a non-numeric cmpid and a campaign that is already locked,
            // so neither case reaches the provider.
            var campaign = InitializeCampaign();
            if (campaign != null)
            {
                ScheduleCampaignOnProvider(campaign);
            }
            else
            {
                PrintMessage("Campaign initialization failed.", ErrorMessage);
                PrintMessage("Campaign deployment failed.", ErrorMessage);
            }
        }
        #endregion

        #region Methods
        private Campaign InitializeCampaign()
        {
            PrintMessage("Initializing campaign...", InfoMessage);
            var campaignId = Request.QueryString["cmpid"];
            int cid;
            Campaign campaign = null;
            // Reading the lock flag, setting it and logging the lock happen in one transaction, so
            // the check and the update commit together.
            using (var scope = new TransactionScope())
            {
                // If cmpid is missing or not an integer, nothing is read or locked, the empty
                // scope still completes, and the method returns null.
                if (Int32.TryParse(campaignId, out cid))
                {
                    campaign = _bulkEmailService.GetCampaign(cid);

                    // A locked campaign is being deployed by the scheduler, so this run backs off
                    // and returns null rather than deploying it a second time.
                    if (campaign.Locked)
                    {
                        campaign = null;
                        PrintMessage("Campaign is locked for deployment by scheduler", ErrorMessage);
                    }
                    else
                    {
                        campaign.Locked = true;
                        // The lock time is stored in local server time, while the schedule date
                        // set later is in UTC.
                        campaign.LockedTimestamp = DateTime.Now;
                        _bulkEmailService.SaveCampaign(campaign);
                        _bulkEmailService.LogCampaignEvent(campaign, CampaignLogEvent.CampaignLocked, "Locked by manual deployment");
                    }
                }
                scope.Complete();
            }
            return campaign;
        }
        /// <summary>
        /// Each step depends on the one before it: opt-outs are applied first so that the recipient
        /// list built next leaves those users out, and the provider campaign is updated before it
        /// is scheduled.
        /// </summary>
        private void ScheduleCampaignOnProvider(Campaign campaign)
        {
            CampaignType ct = _bulkEmailService.GetCampaignType(campaign.CampaignTypeId);
            IBulkEmailProvider provider = BulkEmailFactory.GetProvider(ct.EmailProvider, EmailHelper.GetProviderParameters(ct.EmailProvider));
            IScheduleManager scheduleManager = provider.GetScheduleManager();
            try
            {
                UpdateUnsubscriptions(campaign, ct);

                PrepareSubscriberData(campaign, ct);

                PrintMessage("Updating campaign on provider", InfoMessage);
                // The provider campaign id returned here replaces the stored one and is the id
                // that ScheduleCampaign uses below.
                campaign.ProviderCampaignId = BulkEmailProviderHelper.UpdateCampaignOnProviderBeforeScheduling(campaign);

                // Blocks the request for a full minute between updating the campaign on the
                // provider and scheduling it.
                Thread.Sleep(60000); //Sleep for 60 Seconds

                PrintMessage("Scheduling campaign...", InfoMessage);
                DateTime scheduleDate = DateTime.UtcNow.AddMinutes(SchedulingDelayInMinutes);
                scheduleManager.ScheduleCampaign(campaign.ProviderCampaignId, scheduleDate);

                _bulkEmailService.LogCampaignEvent(campaign, CampaignLogEvent.CampaignScheduled, "Manual deployment");
                // Success releases the lock and moves the campaign to ScheduledToDeploy, recording
                // the planned UTC send time as its deployed date.
                campaign.Locked = false;
                campaign.Status = CampaignStatus.ScheduledToDeploy;
                campaign.CampaignDeployedDate = scheduleDate;
                _bulkEmailService.SaveCampaign(campaign);
                _bulkEmailService.SendCampaignStatusChangeEmail(campaign, null);

                // Runs only after the save and status email succeed; a failure in the earlier
                // steps jumps to the catch block, so no next campaign is created.
                _bulkEmailService.CreateNextCampaign(campaign);

                PrintMessage("Campaign deployed successfully.", InfoMessage);
            }
            catch (BulkEmailException bexc)
            {
                PrintMessage(bexc.Message, ErrorMessage);
                Log.Error(bexc);
                PrintMessage("Campaign deployment failed.", ErrorMessage);
                PrintMessage("Campaign status reverted to Approved status", ErrorMessage);
                campaign.Locked = false;
                campaign.Status = CampaignStatus.Approved;
                _bulkEmailService.SaveCampaign(campaign);
                _bulkEmailService.SendDeploymentFailedMail(campaign, bexc.Message);
                _bulkEmailService.LogCampaignEvent(campaign, CampaignLogEvent.CampaignDeploymentFailed, "Manual deployment. " + bexc.Message);
                _bulkEmailService.LogCampaignEvent(campaign, CampaignLogEvent.StatusChanged,
                                                   "Campaign status reverted to Approved status");
            }
        }
        /// <summary>
        /// Every address the provider reports as unsubscribed or bounced in the last 30 days, on
        /// any list the campaign targets, is opted out locally.
        /// </summary>
        private void UpdateUnsubscriptions(Campaign campaign, CampaignType campaignType)
        {
            // A new UserService instance is created here alongside the _userService field.
            UserService userService = ServiceFactory.CreateService<UserService>();
            var bulkEmailListsCollection = GetBulkEmailProviderLists(campaign, campaignType);

            foreach (var bulkEmailList in bulkEmailListsCollection)
            {
                var site = _siteService.GetSite(bulkEmailList.SiteId);
                PrintMessage("Updating unsubscriptions in " + site.Name + " list... ", InfoMessage);
                var provider = BulkEmailFactory.GetProvider(bulkEmailList.Provider, EmailHelper.GetProviderParameters(bulkEmailList.Provider));
                IMailingListManager mailingListManager = provider.GetMailingListManager();

                var date = DateTime.Now.AddDays(DaysOfInterest);
                StringCollection unSubscribedAndBouncedEmails = mailingListManager.UnsubscribedAndBouncedList(bulkEmailList.ProviderListId, date);
                foreach (string notInterestes in unSubscribedAndBouncedEmails)
                {
                    userService.OptOutPublicUser(notInterestes);
                }
            }

            PrintMessage("Updating unsubscriptions complete.", InfoMessage);
        }
        /// <summary>
        /// Clears and rebuilds the stored recipients, then sends them to each site's provider list
        /// in batches of 500 so that no single subscribe call carries the whole audience.
        /// </summary>
        private void PrepareSubscriberData(Campaign campaign, CampaignType campaignType)
        {
            PrintMessage("Evaluating campaign recipients...", InfoMessage);

            int take = 500;

            // Old recipient rows are deleted before they are regenerated, so running the
            // deployment again does not leave duplicates behind.
            _bulkEmailService.DeleteCampaignRecipientsForCampaign(campaign.Id);

            _bulkEmailService.SaveCampaignRecipients(campaign.Id);

            var bulkEmailListsCollection = GetBulkEmailProviderLists(campaign, campaignType);
            foreach (var bulkEmailList in bulkEmailListsCollection)
            {
                var site = _siteService.GetSite(bulkEmailList.SiteId);

                PrintMessage("Synchronizing campaign recipients to " + site.Name + " list...", InfoMessage);
                var campaignRecipientCollection = _bulkEmailService.GetCampaignRecipients(bulkEmailList.SiteId, campaign.Id, take);

                int count = 0;
                double lastPercentageDone = 0.0;
                var list = new BulkEmailUserCollection();

                foreach (var cri in campaignRecipientCollection)
                {
                    var buo = new BulkEmailUser
                    {
                        Email = cri.Email,
                        Name = cri.Name
                    };
                    // Each campaign id the recipient belongs to becomes an interest group whose
                    // value is the id as an invariant-culture string.
                    foreach (int campaignId in cri.CampaignIds)
                    {
                        var ig = new InterestGroup { Value = campaignId.ToString(CultureInfo.InvariantCulture) };
                        buo.Interests.Add(ig);
                    }
                    var publicUser = _userService.GetPublicUser(bulkEmailList.SiteId, cri.Email);
                    // Recipients with no public user on this site are still uploaded, but without
                    // a user id or HMAC key.
                    if (publicUser != null)
                    {
                        buo.PublicUserId = publicUser.Id;
                        buo.HMACKey = _userService.CreateHMACHashForPublicUser(publicUser, Configuration.SubscriptionPreferencesHMACSecretKey);
                    }
                    list.Add(buo);

                    // Users build up until a full batch of 500 is ready, and only then is the
                    // batch sent and the list cleared.
                    if (list.Count < take)
                    {
                        continue;
                    }

                    count += list.Count;
                    SynchronizeSubscriberData(list, bulkEmailList);
                    // This is integer division, converted to double afterwards. For example, 500
                    // of 1200 sent gives 50000/1200 = 41, which counts as a 5-point step from 0,
                    // so "41% complete" is printed.
                    double percentageDone = (count * 100) / campaignRecipientCollection.Count;
                    if ((percentageDone - lastPercentageDone) >= PercentageStepSize)
                    {
                        lastPercentageDone = percentageDone;
                        string message = "Synchronizing campaign recipients " + lastPercentageDone + "% complete...";
                        PrintMessage(message, InfoMessage);
                    }
                    list.Clear();
                }
                // Sends the last partial batch. The 100% line is printed only when such a
                // remainder exists, so a total that is an exact multiple of 500 may never show
                // 100%.
                if (list.Count > 0)
                {
                    SynchronizeSubscriberData(list, bulkEmailList);
                    string message = "Synchronizing campaign recipients 100% complete.";
                    PrintMessage(message, InfoMessage);
                }

                var logEvent = "Synchronized before manually deploying. Site : " + bulkEmailList.SiteId
                                + ". List : " + bulkEmailList.ProviderListId
                                + ". Recipients : " + campaignRecipientCollection.Count;
                _bulkEmailService.LogCampaignEvent(campaign, CampaignLogEvent.UserSynchronizationCompleted, logEvent);
            }
        }
        /// <summary>
        /// A provider error on one batch is only shown as a warning, so the other batches and sites
        /// keep going.
        /// </summary>
        private void SynchronizeSubscriberData(BulkEmailUserCollection providerUserCollection, BulkEmailList list)
        {
            try
            {
                IBulkEmailProvider provider = BulkEmailFactory.GetProvider(list.Provider, EmailHelper.GetProviderParameters(list.Provider));
                IMailingListManager mm = provider.GetMailingListManager();
                mm.ListBatchSubscribe(list.ProviderListId, providerUserCollection);
            }
            catch (BulkEmailException bexc)
            {
                PrintMessage(bexc.Message, WarnMessage);
            }
        }
        /// <summary>
        /// Produces one provider list per site, even when several of the campaign's segments belong
        /// to the same site.
        /// </summary>
        private BulkEmailListCollection GetBulkEmailProviderLists(Campaign campaign, CampaignType campaignType)
        {
            var bulkEmailListsCollection = new BulkEmailListCollection();
            var campaignSegmentCollection = _bulkEmailService.GetCampaignSegments(campaign.Id);
            foreach (var cs in campaignSegmentCollection)
            {
                var segment = _bulkEmailService.GetSegment(cs.SegmentId);
                // Removes duplicates by site id: a site already in the collection is skipped.
                var bulkEmailList = bulkEmailListsCollection.FirstOrDefault(bel => bel.SiteId == segment.SiteId);
                if (bulkEmailList == null)
                {
                    bulkEmailListsCollection.Add(_bulkEmailService.GetBulkEmailList(segment.SiteId, campaignType.EmailProvider));
                }
            }
            return bulkEmailListsCollection;
        }
        /// <summary>
        /// Writes the message into a div with inline styles and flushes it immediately. A type
        /// outside the three constants gets no background or text colour.
        /// </summary>
        private void PrintMessage(string message, int type)
        {
            string rootCss = "margin-bottom:2px;";
            string css1 = "padding:2px 0px 2px 5px;";
            string css2 = string.Empty;
            string css3 = string.Empty;
            string css4 = "font-family:arial; font-size:12px;";

            switch (type)
            {
                case InfoMessage:
                    css2 = "background:#D8FBDD;";
                    css3 = "color:#3A9248;";
                    break;
                case WarnMessage:
                    css2 = "background:#FFF9DC;";
                    css3 = "color:#626262;";
                    break;
                case ErrorMessage:
                    css2 = "background:#FEE6E3;";
                    css3 = "color:#DD3923;";
                    break;
            }
            string css = "style=\"" + rootCss + css1 + css2 + css3 + css4 + "\"";

            Response.Write("<div " + css + ">" + message + "</div>");
            Response.Flush();
        }
        private void RenderTitle()
        {
            string rootCss = "margin-bottom:2px;";
            string css1 = "padding:2px 0px 2px 5px;";
            // Both css2 and css3 set a color; under CSS rules the later declaration wins, so the
            // title shows in #626262.
            string css2 = "color:#FFFFFF;";
            string css3 = "color:#626262;";
            string css4 = "font-family:arial; font-size:14px;";
            string css = "style=\"" + rootCss + css1 + css2 + css3 + css4 + "\"";

            Response.Write("<div " + css + ">" + "Campaign Deployment Progress" + "</div>");
            Response.Flush();
        }
        #endregion
    }
}
