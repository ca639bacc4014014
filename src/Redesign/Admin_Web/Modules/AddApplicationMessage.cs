/*
 * Dialog for creating or editing one application message: text shown to users of a chosen site (or
 * all sites) for an application type and message type, within a date window. OnLoad first sets the
 * title from the "amid" query value, then on the first request fills the three drop-downs and,
 * when editing, copies the stored message into the controls. OnSave reads the controls back into a
 * new or fetched ApplicationMessage, fills blank dates with defaults, saves only when the start
 * precedes the end, and then rewrites the per-user message rows when the site or the Show flag
 * changed. MessageId is read from the query string on every use, so a request without a valid
 * positive "amid" acts as an add dialog.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;

namespace EvlaRix.Platform
{
    public class AddApplicationMessage: DialogBase
    {
        #region Fields
        /// <summary>
        /// Pattern used both to display stored dates and as the first attempt when parsing the date
        /// boxes on save.
        /// </summary>
        private const string DateFormat = "MM/dd/yyyy";
        private const string DropDownDefaultText = "All";
        /// <summary>
        /// Value of the "All" site entry; OnSave turns it, or any value not above zero, into a null
        /// SiteId, and LoadApplicationMessage selects it when the stored SiteId is null.
        /// </summary>
        private const string DropDownDefaultValue = "-1";
        private ApplicationService _applicationService = (ApplicationService)ServiceFactory.CreateService<ApplicationService>();
        private SiteService _siteService = (SiteService)ServiceFactory.CreateService<SiteService>();
        private UserService _userService = (UserService)ServiceFactory.CreateService<UserService>();
        private string _title = null;
        private int _messageId = 0;
        /// <summary>
        /// Fallback end date for a blank or unparsable end box, so a message without an end date
        /// still passes the start-before-end check; parsed with the invariant culture so the server
        /// locale does not affect it.
        /// </summary>
        private DateTime _maxDate = Convert.ToDateTime("2079-06-06", System.Globalization.CultureInfo.InvariantCulture);
        #endregion

        #region Controls
        protected DropDownList ddlSites;
        protected DropDownList ddlApplicationTypes;
        protected DropDownList ddlMessageTypes;
        protected TextBox txtStartDate;
        protected TextBox txtEndDate;
        protected TextBox txtMessage;
        protected RequiredFieldValidator rfvMessage;
        protected CheckBox chkShow;
        #endregion

        #region Properties
        /// <summary>
        /// Parses "amid" and caches it; 0 means no valid id, and because the cache test is
        /// _messageId == 0, a missing or non-numeric value is re-read on every access. A negative
        /// id is cached but fails every &gt; 0 check, so it behaves like add.
        /// </summary>
        private int MessageId
        {
            get
            {
                string messageId = Request.QueryString["amid"];
                int num;
                if (_messageId == 0 && !string.IsNullOrEmpty(messageId) && int.TryParse(messageId, out num))
                {
                    _messageId = num;
                }

                return _messageId;
            }
        }

        /// <summary>
        /// Returns the text set by SetProperties during OnLoad; it is null before that call.
        /// </summary>
        public override string Title
        {
            get
            {
                return _title;
            }
        }
        #endregion

        #region Event Handlers
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Runs on postbacks too, so the title is set on every request, not only the first.
            SetProperties();

            // Lists and field values are filled once; on postback the controls keep the user's
            // edits through view state, and OnSave reads those.
            if (!IsPostBack)
            {
                PopulateSites();
                PopulateApplicationTypes();
                PopulateMessageTypes();
                // Must follow the Populate calls, because setting SelectedValue needs the matching
                // items already in the lists.
                LoadApplicationMessage();
            }
        }
        #endregion

        #region Helper Methods
        private void PopulateSites()
        {
            // The "All" entry goes first, so it is the default selection for a new message.
            ddlSites.Items.Add(new ListItem(DropDownDefaultText, DropDownDefaultValue));
            foreach (VerticalPlatform.Core.Data.Entities.Site site in _siteService.GetSiteList())
            {
                ddlSites.Items.Add(new ListItem(site.Name, site.Id.ToString(System.Globalization.CultureInfo.InvariantCulture)));
            }
        }

        private void PopulateApplicationTypes()
        {
            ddlApplicationTypes.Items.Add(new ListItem(EnumHelper.GetApplicationTypeName(ApplicationType.Patient),
                (Convert.ToInt32(ApplicationType.Patient).ToString(System.Globalization.CultureInfo.InvariantCulture))));
            ddlApplicationTypes.Items.Add(new ListItem(EnumHelper.GetApplicationTypeName(ApplicationType.Physician),
                (Convert.ToInt32(ApplicationType.Physician).ToString(System.Globalization.CultureInfo.InvariantCulture))));
        }

        private void PopulateMessageTypes()
        {
            ddlMessageTypes.Items.Add(new ListItem(EnumHelper.GetMessageTypeName(MessageType.Information),
                (Convert.ToInt32(MessageType.Information).ToString(System.Globalization.CultureInfo.InvariantCulture))));
            ddlMessageTypes.Items.Add(new ListItem(EnumHelper.GetMessageTypeName(MessageType.Warning),
                (Convert.ToInt32(MessageType.Warning).ToString(System.Globalization.CultureInfo.InvariantCulture))));
            ddlMessageTypes.Items.Add(new ListItem(EnumHelper.GetMessageTypeName(MessageType.Error),
                (Convert.ToInt32(MessageType.Error).ToString(System.Globalization.CultureInfo.InvariantCulture))));
        }

        private void LoadApplicationMessage()
        {
            if (MessageId > 0)
            {
                // The returned message is used without a null check, so the id must refer to an
                // existing record.
                ApplicationMessage wordFilter = _applicationService.GetApplicationMessage(MessageId);

                if (wordFilter.SiteId.HasValue)
                {
                    ddlSites.SelectedValue = wordFilter.SiteId.Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
                }
                else
                {
                    ddlSites.SelectedValue = DropDownDefaultValue;
                }

                ddlApplicationTypes.SelectedValue = ((int)wordFilter.ApplicationType).ToString(System.Globalization.CultureInfo.InvariantCulture);
                ddlMessageTypes.SelectedValue = ((int)wordFilter.MessageType).ToString(System.Globalization.CultureInfo.InvariantCulture);
                txtMessage.Text = wordFilter.MessageText;
                chkShow.Checked = wordFilter.Show;

                if(wordFilter.StartDate.HasValue)
                {
                    // Dates are written as MM/dd/yyyy so OnSave's exact parse reads them back
                    // unchanged; a null date leaves the box empty.
                    txtStartDate.Text = wordFilter.StartDate.Value.ToString(DateFormat, System.Globalization.CultureInfo.CurrentCulture);
                }
                else
                {
                    txtStartDate.Text = string.Empty;
                }

                if(wordFilter.EndDate.HasValue)
                {
                    txtEndDate.Text = wordFilter.EndDate.Value.ToString(DateFormat, System.Globalization.CultureInfo.CurrentCulture);
                }
                else
                {
                    txtEndDate.Text = string.Empty;
                }
            }
        }

        private void SetProperties()
        {
            if (MessageId > 0)
            {
                _title = "Edit Message";
            }
            else
            {
                _title = "Add Message";
            }
        }
        #endregion

        /// <summary>
        /// Builds the message from the controls and saves it only when the dates are in order,
        /// reporting through OnDialogEvent; an existing message is fetched first so fields not set
        /// here keep their stored values.
        /// </summary>
        public override void OnSave()
        {
            ApplicationMessage message;
            bool siteIdChanged = false;
            bool showChanged = false;

            if (MessageId > 0)
            {
                message = _applicationService.GetApplicationMessage(MessageId);
            }
            else
            {
                message = new ApplicationMessage();
            }

            // Example: choosing "All" gives -1, so s_siteId stays null and the message targets
            // every site; choosing site 7 stores 7.
            int siteId = int.Parse(ddlSites.SelectedValue, System.Globalization.CultureInfo.InvariantCulture);
            int? s_siteId = null;
            if (siteId > 0)
            {
                s_siteId = siteId;
            }

            // Compared before message.SiteId is overwritten; only edits can count as a site
            // change.
            if ((MessageId > 0) && (message.SiteId != s_siteId))
            {
                siteIdChanged = true;
            }

            message.SiteId = s_siteId;

            bool show = chkShow.Checked;
            // A new message needs per-user rows only if it is shown; an existing one only when the
            // checkbox differs from the stored flag. Example: editing with the same site and
            // unchanged Show skips the per-user update entirely.
            if ((MessageId == 0 && show == true) || (MessageId > 0 && message.Show != show))
            {
                showChanged = true;
            }

            message.Show = show;

            message.ApplicationType = (ApplicationType)int.Parse(ddlApplicationTypes.SelectedValue, System.Globalization.CultureInfo.InvariantCulture);
            message.MessageType = (MessageType)int.Parse(ddlMessageTypes.SelectedValue, System.Globalization.CultureInfo.InvariantCulture);
            message.MessageText = txtMessage.Text;
            message.Enabled = true;

            DateTime tempDate;
            // Tries the MM/dd/yyyy form first, then any format TryParse accepts in the current
            // culture; a blank or unparsable start becomes today.
            if (DateTime.TryParseExact(txtStartDate.Text, DateFormat, System.Globalization.CultureInfo.CurrentCulture, System.Globalization.DateTimeStyles.None, out tempDate) || DateTime.TryParse(txtStartDate.Text, out tempDate))
            {
                message.StartDate = tempDate;
            }
            else
            {
                message.StartDate = DateTime.Today;
            }

            DateTime tempEndDate;
            // Same fallback chain for the end date, defaulting to _maxDate.
            if (DateTime.TryParseExact(txtEndDate.Text, DateFormat, System.Globalization.CultureInfo.CurrentCulture, System.Globalization.DateTimeStyles.None, out tempEndDate) || DateTime.TryParse(txtEndDate.Text, out tempEndDate))
            {
                message.EndDate = tempEndDate;
            }
            else
            {
                message.EndDate = _maxDate;
            }

            // Both dates were assigned above, so the casts always have values. A result below zero
            // means the start is strictly before the end; equal dates give 0 and the message is
            // not saved.
            int test = DateTime.Compare((DateTime)message.StartDate, (DateTime)message.EndDate);

            if (test < 0)
            {
                _applicationService.SaveApplicationMessage(message);
                // Per-user rows are written after SaveApplicationMessage and are keyed on
                // message.Id, so they refer to the record just saved.
                if (siteIdChanged || showChanged)
                {
                    ShowHideMessageFromUsers(message, siteIdChanged);
                }

                OnDialogEvent(this, DialogEventResult.Ok, "Message saved successfully", true);
            }
            else
            {
                OnDialogEvent(this, DialogEventResult.Error, "Start and End dates are not correct", false);
            }


            // After a valid edit a second dialog event follows the first: Ok again if today is
            // before the end date, otherwise an Error saying the end date has passed. New messages
            // and rejected dates skip this.
            int test2 = DateTime.Compare(DateTime.Today, (DateTime)message.EndDate);

            if (MessageId > 0 && test < 0)
            {
                if (test2 < 0)
                {
                    OnDialogEvent(this, DialogEventResult.Ok, "Message saved successfully", true);
                }
                else
                {
                    OnDialogEvent(this, DialogEventResult.Error, "End Date has expired", false);
                }
            }
        }

        /// <summary>
        /// Syncs the per-user rows of one message with its audience. When the site changed, every
        /// existing row for the message is deleted first so users of the old site lose it; then
        /// each user of the message's site, or every user when SiteId is null, gets a row (created
        /// with Enabled true if missing) whose Show is overwritten with message.Show.
        /// </summary>
        private void ShowHideMessageFromUsers(ApplicationMessage message, bool siteIdChanged)
        {
            UserCollection users = new UserCollection();

            if (siteIdChanged)
            {
                _applicationService.DeleteUserApplicationMessagesForMessage(message.Id);
            }

            if (message.SiteId.HasValue)
            {
                users = _userService.GetUsersAssignedToSite(((int)message.SiteId.Value));
            }
            else
            {
                users = _userService.GetAllUsers();
            }

            foreach (VerticalPlatform.Core.Data.Entities.User user in users)
            {
                UserApplicationMessage userApplicationMessage = _applicationService.GetUserApplicationMessage(user.Id, message.Id);
                if (userApplicationMessage == null)
                {
                    userApplicationMessage = new UserApplicationMessage();
                    userApplicationMessage.UserId = user.Id;
                    userApplicationMessage.MessageId = message.Id;
                    userApplicationMessage.Enabled = true;
                }

                userApplicationMessage.Show = message.Show;
                _applicationService.SaveUserApplicationMessage(userApplicationMessage);
            }
        }

        public override bool RefreshParentOnClose
        {
            get
            {
                return true;
            }
        }
    }
}
