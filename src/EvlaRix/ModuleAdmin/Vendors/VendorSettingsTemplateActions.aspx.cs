/*
 * Edits which actions a vendor settings template offers, working on the in-memory template list
 * held by VendorInfoModel instead of saving anything itself. OnInit sets the specify checkbox from
 * the template and then binds the grid to the template's action list. RowDataBound depends on that
 * order because it reads the checkbox. On save, the rows are read back into action-content
 * records, validated and attached to the matching action entries, and the template's list is
 * refilled before the dialog reports OK.
 */
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Entities;
using EvlaRix.Helpers;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace EvlaRix.ModuleAdmin.Vendors
{
    public partial class VendorSettingsTemplateActions : DialogBase
    {

        #region Protected Members

        protected CheckBox chkSpecify;
        protected GridView gvAction;

        public override string Title
        {
            get { return "Add/Edit Action List"; }
        }

        #endregion

        #region Private Members

        /// <summary>
        /// Cache for the template id parsed from the query string. A value of 0 means it is not yet
        /// parsed or not available.
        /// </summary>
        private int _settingsTemplateId;

        /// <summary>
        /// Parses the cid query value and caches it. When the value is missing or not an integer,
        /// this returns 0 and tries again on the next access.
        /// </summary>
        private int VendorettingsTemplateId
        {
            get
            {
                string settingsTemplateId = Request.QueryString["cid"];
                int retVal = 0;

                if (_settingsTemplateId == 0 && !string.IsNullOrEmpty(settingsTemplateId) && int.TryParse(settingsTemplateId, out retVal))
                {
                    _settingsTemplateId = retVal;
                }

                return _settingsTemplateId;
            }
        }

        /// <summary>
        /// Searches the model's template list on every access and returns the first template whose
        /// id matches, or null. Changes made through the returned object update the template held
        /// in the model.
        /// </summary>
        private VendorSettingsTemplateInformation ModifiedVendorSettingsTemplateInformation
        {
            get
            {
                return VendorInfoModel.ModifiedVendorSettingsTemplateInformationList.
                    FirstOrDefault(t => t.VendorSettingsTemplate.Id == VendorettingsTemplateId);
            }
        }

        /// <summary>
        /// Null when no template matches, in which case the grid binds to no rows.
        /// </summary>
        private ActionContentInformationCollection ModifiedVendorSettingsTemplateActions
        {
            get
            {
                if (ModifiedVendorSettingsTemplateInformation != null)
                {
                    return ModifiedVendorSettingsTemplateInformation.ModifiedActionContentInformationList;
                }

                return null;
            }
        }

        #endregion

        #region Protected methods

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            SetSpecifyCheckboxControls();
            LoadActionContentInformation();
        }

        /// <summary>
        /// Enables or disables the grid and records the choice on the shared template object, not
        /// only in the page.
        /// </summary>
        protected void chkSpecify_CheckedChanged(object sender, EventArgs e)
        {
            gvAction.Enabled = chkSpecify.Checked;

            if (ModifiedVendorSettingsTemplateInformation != null)
            {
                ModifiedVendorSettingsTemplateInformation.HasEnabledActions = chkSpecify.Checked;
            }
        }

        /// <summary>
        /// Only ever checks the box. When the template has no enabled actions, the grid is disabled
        /// and the box keeps its current state. With no matching template, nothing changes.
        /// </summary>
        public void SetSpecifyCheckboxControls()
        {
            if (ModifiedVendorSettingsTemplateInformation != null)
            {
                if (ModifiedVendorSettingsTemplateInformation.HasEnabledActions)
                {
                    chkSpecify.Checked = true;
                    gvAction.Enabled = true;
                }
                else
                {
                    gvAction.Enabled = false;
                }
            }
        }

        #endregion

        #region Private methods
        private void LoadActionContentInformation()
        {
            gvAction.DataSource = ModifiedVendorSettingsTemplateActions;
            gvAction.DataBind();
        }

        /// <summary>
        /// Writes the action id and title and, when a record exists, its enabled flag, default
        /// flag, sort order and record id. GetActionContents reads the hidden ids back on save.
        /// Both boxes are cleared first, so a row without a record starts unchecked. With no record
        /// and the specify box unchecked, the PrimaryLeadForm action shows as enabled and default.
        /// </summary>
        protected void gvAction_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                ActionContentInformation actionContentInformation = (ActionContentInformation)e.Row.DataItem;

                if (actionContentInformation != null)
                {
                    if (actionContentInformation.Action != null)
                    {
                        HiddenField hdnActionId = e.Row.FindControl("hdnActionId") as HiddenField;

                        hdnActionId.Value = actionContentInformation.Action.Id.ToString(CultureInfo.InvariantCulture);

                        Literal ltlName = e.Row.FindControl("ltlName") as Literal;
                        ltlName.Text = actionContentInformation.Action.Title;
                    }

                    RadioButton rdbDefault = e.Row.FindControl("rdbDefault") as RadioButton;
                    CheckBox chkEnabled = e.Row.FindControl("chkEnabled") as CheckBox;
                    rdbDefault.Checked = false;
                    chkEnabled.Checked = false;
                    if (actionContentInformation.ActionContent != null)
                    {
                        chkEnabled.Checked = actionContentInformation.ActionContent.Enabled;
                        rdbDefault.Checked = actionContentInformation.ActionContent.DefaultAction;

                        TextBox txtOrder = e.Row.FindControl("txtOrder") as TextBox;
                        txtOrder.Text = actionContentInformation.ActionContent.SortOrder.ToString(CultureInfo.CurrentCulture);

                        HiddenField hdnActionContentId = e.Row.FindControl("hdnActionContentId") as HiddenField;
                        hdnActionContentId.Value = actionContentInformation.ActionContent.Id.ToString(CultureInfo.InvariantCulture);
                    }
                    else if (!chkSpecify.Checked && actionContentInformation.Action != null && actionContentInformation.Action.Name == "PrimaryLeadForm")
                    {
                        rdbDefault.Checked = true;
                        chkEnabled.Checked = true;
                    }
                }
            }
        }

        /// <summary>
        /// Builds one record per data row, tied to the vendor page content type and the template
        /// id. Ids stay unset when their hidden fields are empty, and the order stays unset when
        /// its box is blank. The first row with a non-integer order such as 2.5, or with a default
        /// action that is not enabled, sets an error and makes the method return null, so no rows
        /// are kept.
        /// </summary>
        private ActionContentCollection GetActionContents()
        {
            ActionContentCollection actionContents = new ActionContentCollection();

            foreach (GridViewRow row in gvAction.Rows)
            {
                if (row.RowType == DataControlRowType.DataRow)
                {
                    ActionContent actionContent = new ActionContent();
                    actionContent.ContentType = ContentType.VendorPage;
                    actionContent.ContentId = VendorettingsTemplateId;

                    HiddenField hdnActionContentId = row.FindControl("hdnActionContentId") as HiddenField;

                    if (!string.IsNullOrEmpty(hdnActionContentId.Value))
                    {
                        actionContent.Id = int.Parse(hdnActionContentId.Value, CultureInfo.InvariantCulture);
                    }

                    HiddenField hdnActionId = row.FindControl("hdnActionId") as HiddenField;

                    if (!string.IsNullOrEmpty(hdnActionId.Value))
                    {
                        actionContent.ActionId = int.Parse(hdnActionId.Value, CultureInfo.InvariantCulture);
                    }

                    CheckBox chkEnabled = row.FindControl("chkEnabled") as CheckBox;
                    actionContent.Enabled = chkEnabled.Checked;

                    RadioButton rdbDefault = row.FindControl("rdbDefault") as RadioButton;
                    actionContent.DefaultAction = rdbDefault.Checked;

                    TextBox txtOrder = row.FindControl("txtOrder") as TextBox;

                    if (!string.IsNullOrEmpty(txtOrder.Text.Trim()))
                    {
                        int sortOrder;
                        if (!int.TryParse(txtOrder.Text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out sortOrder))
                        {
                            NotifyHelper.SetMessage("Order must be a whole number", "error");
                            actionContents = null;
                            break;
                        }
                        actionContent.SortOrder = sortOrder;
                    }

                    if (actionContent.DefaultAction && !actionContent.Enabled)
                    {
                        NotifyHelper.SetMessage("Default action can't be disabled", "error");
                        actionContents = null;
                        break;
                    }
                    actionContents.Add(actionContent);
                }
            }

            return actionContents;
        }

        public override void OnSave()
        {
            SaveActionDetail();
        }

        /// <summary>
        /// A null result means an error was already shown, and the model is left untouched.
        /// Otherwise each record is paired with the entry whose action id matches, and that entry's
        /// ActionContent is replaced. The template's list is then cleared and refilled in grid row
        /// order before the OK event and its message are raised.
        /// </summary>
        private void SaveActionDetail()
        {
            ActionContentCollection actionContents = GetActionContents();
            ActionContentInformationCollection actionContentInformationCollection = new ActionContentInformationCollection();

            if (actionContents == null)
            {
                return;
            }

            foreach (ActionContent actionContent in actionContents)
            {
                ActionContentInformation actionContentInformation = ModifiedVendorSettingsTemplateActions.FirstOrDefault(p => p.Action.Id == actionContent.ActionId);
                actionContentInformation.ActionContent = actionContent;
                actionContentInformationCollection.Add(actionContentInformation);
            }

            ModifiedVendorSettingsTemplateActions.Clear();
            ModifiedVendorSettingsTemplateActions.AddRange(actionContentInformationCollection);
            OnDialogEvent(this, VerticalPlatform.Admin.Web.UI.DialogEventResult.OK, "Actions added successfully.", true);
        }

        #endregion

    }

}
