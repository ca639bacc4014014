/*
 * Provides the dialog for creating or editing an IP group and the three spider settings attached
 * to it. On the first, non-postback load it fills the OR/AND combine-rule list and clears the
 * form. When the ipgrid query value is present, it then loads that group and its settings into the
 * controls, keeping each setting's Id in a hidden field. OnSave builds a fresh group and three
 * settings from the form, copies the Ids back from the ipgrid lookup and the hidden fields, and
 * passes everything to SaveIPAddressGroup before raising the dialog event.
 */
using System;
using System.Web.UI.WebControls;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Admin.Web.UI;
using System.Globalization;
using System.Web.UI;

namespace EvlaRix.ModuleAdmin.SpiderManagement
{
    public partial class EditIPGroup : DialogBase
    {
        #region Private Members
        private SpiderManagementService _spiderService = ServiceFactory.CreateService<SpiderManagementService>();
        /// <summary>
        /// Set only during the non-postback load, so on a postback Title returns null.
        /// </summary>
        private string _title;
        /// <summary>
        /// Holds the group looked up by ipgrid; it is null in add mode and on postbacks until
        /// OnSave fetches it again.
        /// </summary>
        private RequestIPGroup _requestIPGroup;
        private SpiderSettingCollection _spiderSettingCollection;
        #endregion

        #region Protected Methods
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Controls keep their values through view state on postbacks, so this runs once;
            // repeating it would add the OR/AND items a second time and overwrite what the user
            // typed.
            if (!Page.IsPostBack)
            {
                // The items must exist before PopulateSpiderSetting assigns SelectedValue from the
                // stored rule.
                PopulateDropdownLists();
                ResetIPGroupDetail();
                if (!string.IsNullOrEmpty(Request.QueryString["ipgrid"]))
                {
                    // Convert.ToInt32 throws FormatException for a non-numeric ipgrid such as
                    // "abc"; "12" loads group 12.
                    _requestIPGroup = _spiderService.GetRequestIPGroup(Convert.ToInt32(Request.QueryString["ipgrid"], CultureInfo.InvariantCulture));
                    SetIPAddressGroupDetail();
                    // Must follow the assignment above, because it reads the settings by
                    // _requestIPGroup.Id and does nothing when the group is null.
                    PopulateSpiderSetting();
                    _title = "Edit IP Group";
                }
                else
                {
                    _title = "Add IP Group";
                    // New groups default to enabled, overriding the false that ResetIPGroupDetail
                    // just set.
                    chkIpGroupEnabled.Checked = true;
                }
            }
        }
        #endregion
        #region Private Methods

        private void PopulateDropdownLists()
        {
            ddlThratProviderSelect.Items.Add(new ListItem("OR", "OR"));
            ddlThratProviderSelect.Items.Add(new ListItem("AND", "AND"));
        }
        /// <summary>
        /// Fetches the group's settings and routes each one, by name, to its control, storing its
        /// Id in the matching hidden field so that OnSave sends the same Id back.
        /// </summary>
        private void PopulateSpiderSetting()
        {
            if (_requestIPGroup != null)
            {
                _spiderSettingCollection = _spiderService.GetSpiderSettingByGroupId(_requestIPGroup.Id);
                if (_spiderSettingCollection != null && _spiderSettingCollection.Count > 0)
                {
                    foreach (SpiderSetting spiderObj in _spiderSettingCollection)
                    {
                        // Names other than these three are ignored. A blank value leaves the
                        // control at its default but still records the Id, so saving stores the
                        // control's current value under that Id.
                        switch (spiderObj.Name)
                        {
                            case "ThresholdCombineRule":
                                if (!string.IsNullOrWhiteSpace(spiderObj.Value))
                                {
                                    // Only "OR" or "AND" match an item; ASP.NET throws
                                    // ArgumentOutOfRangeException for any other stored value.
                                    ddlThratProviderSelect.SelectedValue = spiderObj.Value;
                                }
                                hdnThreatProviderSelect.Value = spiderObj.Id.ToString(CultureInfo.InvariantCulture);
                                break;
                            case "ThreatScoreThreshold":
                                if (!string.IsNullOrWhiteSpace(spiderObj.Value))
                                {
                                    txtThreatScore.Text = spiderObj.Value;
                                }
                                hdnThreatScore.Value = spiderObj.Id.ToString(CultureInfo.InvariantCulture);
                                break;
                            case "VisitorTypeThreshold":
                                if (!string.IsNullOrWhiteSpace(spiderObj.Value))
                                {
                                    txtVisitorType.Text = spiderObj.Value;
                                }
                                hdnVisitorType.Value = spiderObj.Id.ToString(CultureInfo.InvariantCulture);
                                break;
                        }

                    }
                }

            }
        }
        /// <summary>
        /// Clears the group fields before any stored values are applied, so add mode starts from an
        /// empty form.
        /// </summary>
        private void ResetIPGroupDetail()
        {
            txtIpGroupName.Text = string.Empty;
            txtDescription.Text = string.Empty;
            chkIpGroupEnabled.Checked = false;
        }
        private void SetIPAddressGroupDetail()
        {
            if (_requestIPGroup != null)
            {
                txtIpGroupName.Text = _requestIPGroup.Name;
                txtDescription.Text = _requestIPGroup.Description;
                chkIpGroupEnabled.Checked = _requestIPGroup.Enabled;
            }
        }
        #endregion

        #region Public Members
        public override string Title
        {
            get { return _title; }
        }

        /// <summary>
        /// Builds a new group object instead of editing the loaded one, so only the Id carries over
        /// from storage and every other field comes from the form.
        /// </summary>
        public override void OnSave()
        {
            RequestIPGroup requestIPGroup = new RequestIPGroup();
            SpiderSettingCollection spiderSettingCollection = new SpiderSettingCollection();
            if (!string.IsNullOrEmpty(Request.QueryString["ipgrid"]))
            {
                // Fetched again because the field set during the first load does not survive the
                // postback that triggers the save.
                _requestIPGroup = _spiderService.GetRequestIPGroup(Convert.ToInt32(Request.QueryString["ipgrid"], CultureInfo.InvariantCulture));
                requestIPGroup.Id = _requestIPGroup.Id;
            }
            requestIPGroup.Name = txtIpGroupName.Text.Trim();
            requestIPGroup.Description = txtDescription.Text.Trim();
            requestIPGroup.Enabled = chkIpGroupEnabled.Checked;
            // All three settings are always sent, even when a text box is blank, in which case the
            // Value is an empty string.
            spiderSettingCollection.Add(GetTextBoxSetting("VisitorTypeThreshold", txtVisitorType, hdnVisitorType));
            spiderSettingCollection.Add(GetTextBoxSetting("ThreatScoreThreshold", txtThreatScore, hdnThreatScore));
            spiderSettingCollection.Add(GetDropDownSetting("ThresholdCombineRule", ddlThratProviderSelect, hdnThreatProviderSelect));

            var resultMessage = string.Empty;
            DialogEventResult result;
            try
            {
                _spiderService.SaveIPAddressGroup(requestIPGroup, spiderSettingCollection);
                resultMessage = "IP Group '" + requestIPGroup.Name.Trim() + "' saved Successfully.";
                result = DialogEventResult.Saved;
            }
            catch (ConstraintException)
            {
                // Only ConstraintException is treated as a duplicate name; any other exception
                // propagates and OnDialogEvent is not raised.
                resultMessage = "IP Group '" + requestIPGroup.Name.Trim() + "' already exists.";
                result = DialogEventResult.Failure;
            }
            OnDialogEvent(this, result, resultMessage, true);
        }
        /// <summary>
        /// An empty hidden field leaves Id at its default, while a non-numeric one makes int.Parse
        /// throw; Value is the trimmed text and Enabled is always true.
        /// </summary>
        private SpiderSetting GetTextBoxSetting(string settingKey, TextBox txtControl, HiddenField hdnControl)
        {
            SpiderSetting spiderSettingObj = new SpiderSetting();
            if (!string.IsNullOrEmpty(hdnControl.Value))
            {
                spiderSettingObj.Id = int.Parse(hdnControl.Value, CultureInfo.InvariantCulture);
            }
            spiderSettingObj.Name = settingKey;
            spiderSettingObj.Value = txtControl.Text.Trim();
            spiderSettingObj.Enabled = true;
            return spiderSettingObj;
        }

        /// <summary>
        /// A DropDownList that has items always reports a value, so with no explicit choice this
        /// stores the first item, "OR".
        /// </summary>
        private SpiderSetting GetDropDownSetting(string settingKey, DropDownList ddlControl, HiddenField hdnControl)
        {
            SpiderSetting spiderSettingObj = new SpiderSetting();
            if (!string.IsNullOrEmpty(hdnControl.Value))
            {
                spiderSettingObj.Id = int.Parse(hdnControl.Value, CultureInfo.InvariantCulture);
            }
            spiderSettingObj.Name = settingKey;
            spiderSettingObj.Value = ddlControl.SelectedValue.ToString(CultureInfo.InvariantCulture);
            spiderSettingObj.Enabled = true;
            return spiderSettingObj;
        }
        #endregion
    }
}
