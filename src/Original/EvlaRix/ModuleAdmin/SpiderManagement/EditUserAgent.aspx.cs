/*
 * Provides the dialog for adding or editing a user agent entry. On the first load it clears the
 * form and, when usagid is present, fills the form from the stored agent. An agent named "[empty]"
 * switches on the empty-agent checkbox, which pins the name to "[empty]" with full-name matching.
 * OnSave builds a new UserAgent from the form, reusing the Id of the agent looked up by usagid,
 * and reports Saved or Failure to the dialog host, which refreshes its parent on close.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data;
using System.Globalization;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;

namespace EvlaRix.ModuleAdmin.SpiderManagement
{
    public partial class EditUserAgent : DialogBase
    {
        #region Private Members
        private SpiderManagementService _spiderService = ServiceFactory.CreateService<SpiderManagementService>();
        /// <summary>
        /// Set only during the non-postback load or inside OnSave; it is null otherwise.
        /// </summary>
        private UserAgent _userAgent;
        #endregion

        #region Protected Methods
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!Page.IsPostBack)
            {
                ResetUserAgentDetail();
                if (!string.IsNullOrEmpty(Request.QueryString["usagid"]))
                {
                    _userAgent = _spiderService.GetUserAgent(Convert.ToInt32(Request.QueryString["usagid"], CultureInfo.InvariantCulture));
                    SetUserAgentDetail();
                }
            }
        }
        #endregion

        #region private Methods
        private void ResetUserAgentDetail()
        {
            txtUserAgentName.Text = string.Empty;
            txtDescription.Text = string.Empty;
            // chkBlocked is not reset here, so in add mode it keeps whatever the markup sets.
            chkFullNameMatch.Checked = false;
        }
        private void SetUserAgentDetail()
        {
            if (_userAgent != null)
            {
                txtUserAgentName.Text = _userAgent.Name;
                txtDescription.Text = _userAgent.Description;
                chkFullNameMatch.Checked = _userAgent.FullNameMatch;
                chkBlocked.Checked = _userAgent.Blocked;
                // string.Equals here is ordinal and case-sensitive, so only the exact name
                // "[empty]" enters empty-agent mode.
                if (string.Equals(_userAgent.Name, "[empty]"))
                {
                    emptyAgentCheckBox.Checked = true;
                    ToggleEmptyAgent();
                }
            }
        }
        #endregion

        #region Public Members
        public override string Title
        {
            get { return "Add/Edit User Agent"; }
        }

        public override void OnSave()
        {
            UserAgent userAgentObj = new UserAgent();
            if (!string.IsNullOrEmpty(Request.QueryString["usagid"]))
            {
                // Looked up again because _userAgent from the first load is gone on the save
                // postback; only its Id is reused.
                _userAgent = _spiderService.GetUserAgent(Convert.ToInt32(Request.QueryString["usagid"], CultureInfo.InvariantCulture));
                userAgentObj.Id = _userAgent.Id;
            }
            userAgentObj.Name = txtUserAgentName.Text.Trim();
            userAgentObj.Description = txtDescription.Text.Trim();
            userAgentObj.FullNameMatch = chkFullNameMatch.Checked;
            userAgentObj.Blocked = chkBlocked.Checked;
            // Enabled is always saved as true, since the form has no control for it.
            userAgentObj.Enabled = true;

            var resultMessage = string.Empty;
            DialogEventResult result;
            try
            {
                _spiderService.SaveUserAgent(userAgentObj);
                resultMessage = "User Agent '" + userAgentObj.Name.Trim() + "' saved Successfully.";
                result = DialogEventResult.Saved;
            }
            catch (ConstraintException)
            {
                // Only ConstraintException is reported as a duplicate; other exceptions propagate
                // without a dialog event.
                resultMessage = "User Agent '" + userAgentObj.Name.Trim() + "'already exists.";
                result = DialogEventResult.Failure;
            }
           
            OnDialogEvent(this, result, resultMessage, true);
        }
        #endregion

        /// <summary>
        /// Fires on the checkbox's postback; unchecking clears the name box, which discards any
        /// name that was there before.
        /// </summary>
        protected void emptyAgentCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            ToggleEmptyAgent();
        }

        public override bool RefreshParentOnClose
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// When checked, it locks the name to "[empty]" and forces full-name matching, disabling
        /// both controls; when unchecked, it clears the name and re-enables them.
        /// </summary>
        private void ToggleEmptyAgent()
        {
            if (emptyAgentCheckBox.Checked)
            {
                txtUserAgentName.Text = "[empty]";
                txtUserAgentName.Enabled = false;
                chkFullNameMatch.Checked = true;
                chkFullNameMatch.Enabled = false;
            }
            else
            {
                txtUserAgentName.Text = string.Empty;
                txtUserAgentName.Enabled = true;
                chkFullNameMatch.Checked = false;
                chkFullNameMatch.Enabled = true;
            }
        }
    }
}
