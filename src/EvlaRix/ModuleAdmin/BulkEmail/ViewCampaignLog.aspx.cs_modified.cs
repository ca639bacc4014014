/*
 * Shows one bulk email campaign's log entries in a dialog grid that can be filtered by severity.
 * On the first request, OnInit fills the severity list and then binds the grid, so the list
 * already has a selected value when DisplayLogs reads it. Changing the list's selection binds the
 * grid again through DisplayLogs, and gvLogs_RowDataBound copies each log's fields into the row's
 * literals. The campaign is looked up again from the "cmpid" query string value each time it is
 * read.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using System.Web.UI.HtmlControls;
using System.Globalization;
using VerticalPlatform.Core.Helpers;

namespace EvlaRix.ModuleAdmin.BulkEmail
{
    public class ViewCampaignLog : DialogBase
    {
        #region Attributes
        protected DropDownList ddlSeverity;
        protected GridView gvLogs;
        private BulkEmailService _bulkEmailService = ServiceFactory.CreateService<BulkEmailService>();
        /// <summary>
        /// These values serve as both the text and the value of the dropdown items, and DisplayLogs
        /// compares the selected value against ALL.
        /// </summary>
        private const string ALL = "ALL";
        private const string INFO = "INFO";
        private const string ERROR = "ERROR";
        #endregion

        #region Properties
        /// <summary>
        /// Returns null when "cmpid" is missing or not an integer; otherwise it calls the service
        /// again on every read, since nothing is cached.
        /// </summary>
        private Campaign Campaign
        {
            get
            {
                Campaign campaign = null;
                string campaignId = Request.QueryString["cmpid"];
                int id = 0;

                if (int.TryParse(campaignId, out id))
                {
                    campaign = _bulkEmailService.GetCampaign(id);
                }

                return campaign;
            }
        }
        #endregion

        #region Override

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // Filling the list only on first load keeps postbacks from adding the three items
            // again.
            if (!IsPostBack)
            {
                DisplaySeverityValues();
                DisplayLogs();
            }
        }
        #endregion

        #region Event Methods

        private void DisplaySeverityValues()
        {
            ddlSeverity.Items.Add(new ListItem(ALL, ALL));
            ddlSeverity.Items.Add(new ListItem(INFO, INFO));
            ddlSeverity.Items.Add(new ListItem(ERROR, ERROR));
        }

        private void DisplayLogs()
        {
            if (Campaign != null)
            {
                var logs = new CampaignLogCollection();
                // On first load nothing has been chosen yet, so the first item, ALL, is the
                // selected value and all logs are loaded. Choosing ERROR instead passes "ERROR" to
                // the severity query.
                if (ddlSeverity.SelectedValue == ALL)
                {
                    logs = _bulkEmailService.GetCampaignLogsByCampaignId(Campaign.Id);
                }
                else
                {
                    logs = _bulkEmailService.GetCampaignLogsByCampaignIdAndSeverity(Campaign.Id, ddlSeverity.SelectedValue);
                }

                gvLogs.DataSource = logs;
                gvLogs.DataBind();
            }

        }

        protected void gvLogs_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Header and footer rows have no data item, so the cast yields null and those rows are
            // skipped.
            var log = e.Row.DataItem as CampaignLog;
            if (log != null)
            {
                // Assign severity class.
                e.Row.CssClass = log.Severity.ToLowerInvariant();

                // Assign timestamp.
                var timestamp = e.Row.FindControl("ltlTimestamp") as Literal;
                if (timestamp != null)
                {
                    // The invariant culture gives the same timestamp format whatever culture the
                    // request uses.
                    timestamp.Text = log.Timestamp.ToString(CultureInfo.InvariantCulture);
                }

                // Assign event.
                var _event = e.Row.FindControl("ltlEvent") as Literal;
                if (_event != null)
                {
                    _event.Text = log.Event;

                }

                // Assign severity.
                var severity = e.Row.FindControl("ltlSeverity") as Literal;
                if (severity != null)
                {
                    severity.Text = log.Severity;
                }

                var providerID = e.Row.FindControl("ltlProviderId") as Literal;
                if (providerID != null)
                {
                    providerID.Text = log.ProviderId;
                }

                // Assign status.
                var status = e.Row.FindControl("ltlStatus") as Literal;
                if (status != null)
                {
                    // The status enum is turned into a display name instead of its raw value.
                    status.Text = EnumHelper.GetCampaignStatusName(log.Status);
                }

                // Assign message.
                var message = e.Row.FindControl("ltlMessage") as Literal;
                if (message != null)
                {
                    message.Text = log.Message;
                }

            }
        }


        protected void ddlSeverity_SelectedIndexChange(object sender, EventArgs e)
        {
            // Binds the grid again using the new selected severity.
            DisplayLogs();
        }

        #endregion

        /// <summary>
        /// Tells the dialog host to refresh the parent page when this dialog closes.
        /// </summary>
        public override bool RefreshParentOnClose
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Only a Close button is offered, since the log view has nothing to save.
        /// </summary>
        public override DialogButtons Buttons
        {
            get
            {
                return DialogButtons.Close;
            }
        }

        public override string Title
        {
            get
            {
                return "Campaign Logs";
            }
        }
    }
}
