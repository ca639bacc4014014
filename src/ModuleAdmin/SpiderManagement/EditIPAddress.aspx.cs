/*
 * A dialog that adds or edits a request IP address record with its blocking status, group,
 * description, owner, country and access code. On the first request it fills the group and status
 * lists, switches to single-address mode and then pre-fills from the query string. The record
 * comes from "ipid" or "ipAddress", or, for an address with no record, the address is entered and
 * an access code is derived from it. OnSave builds a RequestIPAddress from the controls and saves
 * it, reporting a duplicate address as a failure. ViewState carries the record id and the
 * "refresh" flag from the first request to the postback.
 */
namespace EvlaRix.ModuleAdmin.SpiderManagement
{
    using System;
    using System.Collections.Specialized;
    using System.Globalization;
    using VerticalPlatform.Admin.Web;
    using VerticalPlatform.Admin.Web.UI;
    using VerticalPlatform.Core.Data;
    using VerticalPlatform.Core.Data.Collections;
    using VerticalPlatform.Core.Data.Entities;
    using VerticalPlatform.Core.Services;

    public class EditIPAddress : DialogBase
    {
        /// <summary>
        /// The value of the "- Select Group -" placeholder item; when it is still selected, OnSave
        /// leaves RequestIPGroupId unset.
        /// </summary>
        private const string EmptyGroupValue = "-1";

        private SpiderManagementService _spiderService = ServiceFactory.CreateService<SpiderManagementService>();

        protected System.Web.UI.WebControls.RadioButton rbIpText;
        protected System.Web.UI.WebControls.TextBox txtIPAddress;
        protected System.Web.UI.WebControls.RequiredFieldValidator rfvIPAddress;
        protected System.Web.UI.WebControls.RegularExpressionValidator revIPAddress;

        protected System.Web.UI.WebControls.RadioButton rbRangeText;
        protected System.Web.UI.WebControls.TextBox txtRangeStart;
        protected System.Web.UI.WebControls.RequiredFieldValidator rfRangeStart;
        protected System.Web.UI.WebControls.RegularExpressionValidator revRangeStart;

        protected System.Web.UI.WebControls.TextBox txtRangeEnd;
        protected System.Web.UI.WebControls.RequiredFieldValidator rfRangeEnd;
        protected System.Web.UI.WebControls.RegularExpressionValidator revRangeEnd;

        protected System.Web.UI.WebControls.DropDownList ddlStatus;
        protected System.Web.UI.WebControls.TextBox txtDescription;
        protected System.Web.UI.WebControls.TextBox accessCodeTextBox;
        protected System.Web.UI.WebControls.TextBox txtCountry;
        protected System.Web.UI.WebControls.TextBox txtOwner;
        protected System.Web.UI.WebControls.DropDownList ddlGroup;

        /// <summary>
        /// 0 means a new record; OnSave copies the id into the entity only when it is non-zero.
        /// </summary>
        private int IPAddressId
        {
            get
            {
                if (ViewState["IPAddressId"] != null && !string.IsNullOrEmpty(ViewState["IPAddressId"].ToString()))
                {
                    return Convert.ToInt32(ViewState["IPAddressId"].ToString(), CultureInfo.InvariantCulture);
                }
                return 0;
            }
            set
            {
                ViewState["IPAddressId"] = value;
            }
        }

        public override string Title
        {
            get
            {
                return "Add/Edit IP Address";
            }
        }

        /// <summary>
        /// Defaults to true when no "refresh" query value was stored. For example, "refresh=false"
        /// gives false, and then RegisterClientCallbackFunctionOnDialogClose calls a client
        /// function instead. A value other than true or false makes Convert.ToBoolean throw a
        /// FormatException.
        /// </summary>
        public override bool RefreshParentOnClose
        {
            get
            {
                if (ViewState["refresh"] != null && !string.IsNullOrEmpty(ViewState["refresh"].ToString()))
                {
                    return Convert.ToBoolean(ViewState["refresh"].ToString(), CultureInfo.InvariantCulture);
                }

                return true;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // The lists must be filled before PopulateFromQueryString sets their
                // SelectedValue. DisplayIpRange(false) must run first, because it enables
                // txtIPAddress and PopulateFromQueryString then disables it for existing records.
                LoadIPGroups();
                LoadIpBlockingStatus();
                DisplayIpRange(false);
                PopulateFromQueryString();
            }
        }

        private void LoadIPGroups()
        {
            var ipAddressGroups = _spiderService.GetAllIPAddressGroups();
            ddlGroup.DataSource = ipAddressGroups;
            ddlGroup.DataValueField = "Id";
            ddlGroup.DataTextField = "Name";
            ddlGroup.DataBind();

            // Inserted after DataBind, because binding replaces the list's items; it sits at index
            // 0 and starts selected.
            var item = new System.Web.UI.WebControls.ListItem("- Select Group -", EmptyGroupValue) { Selected = true };
            ddlGroup.Items.Insert(0, item);
        }

        private void LoadIpBlockingStatus()
        {
            // Item text is the enum name and item value is the enum's integer as a string, which
            // OnSave parses back into BlockedStatus.
            ddlStatus.Items.Add(new System.Web.UI.WebControls.ListItem(BlockedStatus.Full.ToString(), ((int)BlockedStatus.Full).ToString(CultureInfo.InvariantCulture)));
            ddlStatus.Items.Add(new System.Web.UI.WebControls.ListItem(BlockedStatus.Temporary.ToString(), ((int)BlockedStatus.Temporary).ToString(CultureInfo.InvariantCulture)));
            ddlStatus.Items.Add(new System.Web.UI.WebControls.ListItem(BlockedStatus.Permitted.ToString(), ((int)BlockedStatus.Permitted).ToString(CultureInfo.InvariantCulture)));
            // New entries default to Permitted unless an existing record overrides the choice.
            ddlStatus.SelectedValue = ((int)BlockedStatus.Permitted).ToString(CultureInfo.InvariantCulture);
        }

        private void PopulateFromQueryString()
        {
            RequestIPAddress requestIPAddress = null;

            // "ipid" takes priority; "ipAddress" is used to look up a record only when no ipid is
            // given.
            if (!string.IsNullOrEmpty(Request.QueryString["ipid"]))
            {
                requestIPAddress = _spiderService.GetIPAddress(int.Parse(Request.QueryString["ipid"], CultureInfo.InvariantCulture));
            }
            else if (!string.IsNullOrEmpty(Request.QueryString["ipAddress"]))
            {
                requestIPAddress = _spiderService.GetRequestIPAddress(Request.QueryString["ipAddress"]);
            }

            if (requestIPAddress != null)
            {
                IPAddressId = requestIPAddress.Id;
                txtIPAddress.Text = requestIPAddress.IPAddress;
                // The address of an existing record cannot be changed here.
                txtIPAddress.Enabled = false;
                ddlStatus.SelectedValue = ((int)requestIPAddress.BlockedStatus).ToString(CultureInfo.InvariantCulture);
                txtDescription.Text = requestIPAddress.Description;
                txtOwner.Text = requestIPAddress.Owner;
                txtCountry.Text = requestIPAddress.Country;
                accessCodeTextBox.Text = requestIPAddress.AccessCode;

                if (requestIPAddress.RequestIPGroupId.HasValue)
                {
                    // The group id's string must match one of the bound item values for the
                    // selection to apply.
                    ddlGroup.SelectedValue = requestIPAddress.RequestIPGroupId.ToString();
                }
            }
            else if (!string.IsNullOrWhiteSpace(Request.QueryString["ipAddress"]))
            {
                txtIPAddress.Text = Request.QueryString["ipAddress"];

                BlockedCategory temp;
                // An access code is derived only when "ipbcat" parses as a BlockedCategory. If
                // "sid" fails to parse, statusCode stays 0.
                if (Enum.TryParse(Request.QueryString["ipbcat"], out temp))
                {
                    int statusCode;
                    int.TryParse(Request.QueryString["sid"], out statusCode);
                    accessCodeTextBox.Text = _spiderService.GetAccessDeniedErrorCode(temp, Request.QueryString["ipAddress"], statusCode);
                }
            }

            if (!string.IsNullOrEmpty(Request.QueryString["refresh"]))
            {
                // Kept in ViewState so RefreshParentOnClose still sees it after postback.
                ViewState["refresh"] = Request.QueryString["refresh"];
            }
        }

        public override void OnSave()
        {
            base.OnSave();
            RequestIPAddress requestIPAddress = new RequestIPAddress();

            // Left unset for new records, so that the service can tell an add from an edit.
            if (IPAddressId != 0)
            {
                requestIPAddress.Id = IPAddressId;
            }

            // The address is taken as typed, while the description, country and owner are trimmed.
            requestIPAddress.IPAddress = txtIPAddress.Text;
            requestIPAddress.BlockedStatus = (BlockedStatus)int.Parse(ddlStatus.SelectedValue, CultureInfo.InvariantCulture);
            requestIPAddress.Description = txtDescription.Text.Trim();
            requestIPAddress.Country = txtCountry.Text.Trim();
            requestIPAddress.Owner = txtOwner.Text.Trim();
            requestIPAddress.AccessCode = accessCodeTextBox.Text;
            // Every record saved from this dialog is marked enabled.
            requestIPAddress.Enabled = true;

            // The group is assigned only when a real group is chosen, not the placeholder.
            if (ddlGroup.SelectedValue != EmptyGroupValue)
            {
                requestIPAddress.RequestIPGroupId = int.Parse(ddlGroup.SelectedValue, CultureInfo.InvariantCulture);
            }

            var message = string.Empty;
            DialogEventResult eventResult;
            try
            {
                _spiderService.SaveIPAddress(requestIPAddress);
                message = "Request IP Address '" + requestIPAddress.IPAddress + "' saved Successfully.";
                eventResult = DialogEventResult.Ok;
            }
            catch (ConstraintException)
            {
                message = "IP Address '" + requestIPAddress.IPAddress + "' already exists.";
                eventResult = DialogEventResult.Failed;
            }

            // Exactly one result is reported, whichever branch ran.
            OnDialogEvent(this, eventResult, message, true);
        }

        /// <summary>
        /// Turns on the inputs and validators for the chosen mode and turns off the others, so the
        /// hidden mode's required and pattern validators cannot block the postback. Single mode
        /// also disables the range radio button.
        /// </summary>
        private void DisplayIpRange(bool isRange)
        {
            if (isRange == true)
            {
                rbRangeText.Checked = true;
                txtIPAddress.Enabled = false;
                txtRangeStart.Enabled = true;
                txtRangeEnd.Enabled = true;

                revIPAddress.Enabled = false;
                rfvIPAddress.Enabled = false;

                revRangeEnd.Enabled = true;
                rfRangeEnd.Enabled = true;
                rfRangeStart.Enabled = true;
                revRangeStart.Enabled = true;
            }
            else
            {
                rbRangeText.Enabled = false;
                rbIpText.Checked = true;
                txtIPAddress.Enabled = true;
                txtRangeStart.Enabled = false;
                txtRangeEnd.Enabled = false;

                revIPAddress.Enabled = true;
                rfvIPAddress.Enabled = true;

                revRangeEnd.Enabled = false;
                rfRangeEnd.Enabled = false;
                rfRangeStart.Enabled = false;
                revRangeStart.Enabled = false;
            }
        }

        /// <summary>
        /// Switches back to single-address mode, but only when this radio button is now checked.
        /// </summary>
        protected void rbIPTextCheckedChanged(object sender, EventArgs e)
        {
            if (rbIpText.Checked)
            {
                DisplayIpRange(false);
            }
        }

        /// <summary>
        /// Switches to range mode when the range radio button becomes checked.
        /// </summary>
        protected void rbRangeTextCheckedChanged(object sender, EventArgs e)
        {
            if (rbRangeText.Checked)
            {
                DisplayIpRange(true);
            }
        }

        /// <summary>
        /// When the parent page is not refreshed, the client function "VP.IPList.PopulateIpList" is
        /// registered instead to reload the list, with empty post data.
        /// </summary>
        public override void RegisterClientCallbackFunctionOnDialogClose()
        {
            if (!RefreshParentOnClose)
            {
                NameValueCollection postData = new NameValueCollection();
                RegisterClientCallbackFunction("VP.IPList.PopulateIpList", postData);
            }
        }
    }
}
