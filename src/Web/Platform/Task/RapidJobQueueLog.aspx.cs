/*
 * Popup dialog that lists the log entries of one Rapid job queue item, with only a Cancel button.
 * On every load, postbacks included, it reads the "rqid" query-string value set by the queue
 * list's log link. If that value parses as an integer, it binds the logs for that queue id to the
 * grid. Otherwise nothing is bound.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Services;

namespace EvlaRix.Platform.Task
{
    public partial class RapidJobQueueLog : DialogBase
    {
        private int _queueId;

        private readonly RapidService _rapidService = ServiceFactory.CreateService<RapidService>();

        public override string Title
        {
            get { return "Logs"; }
        }

        /// <summary>
        /// Gets the button to display.
        /// </summary>
        public override VerticalPlatform.Admin.Web.UI.DialogButtons Buttons
        {
            get
            {
                return DialogButtons.Cancel;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // TryParse writes 0 into _queueId when it fails, but then LoadRapidLogs is not called,
            // so no query is made.
            if (Int32.TryParse(Request.QueryString["rqid"], out _queueId))
            {
                LoadRapidLogs();
            }
        }

        /// <summary>
        /// Load rapid logs.
        /// </summary>
        private void LoadRapidLogs()
        {
            RapidLogCollection rapidLogs = _rapidService.GetRapidLogsByQueueId(_queueId);

            jobQueueLog.DataSource = rapidLogs;
            jobQueueLog.DataBind();
        }
    }
}
