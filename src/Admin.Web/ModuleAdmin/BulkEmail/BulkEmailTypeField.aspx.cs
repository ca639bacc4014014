using System;
using System.Globalization;
using System.Linq;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;

namespace EvlaRix.ModuleAdmin.BulkEmail
{
    /// <summary>
    /// Dialog for managing the user fields of a bulk email type.
    /// </summary>
    public class BulkEmailTypeField : DialogBase
    {
        #region Private Members

        private int _bulkEmailTypeId;

        private BulkEmailService _bulkEmailService = ServiceFactory.CreateService<BulkEmailService>();

        /// <summary>
        ///  private reference for FieldService
        /// </summary>
        private FieldService _fieldService = ServiceFactory.CreateService<FieldService>();

        #endregion

        #region Properties

        /// <summary>
        /// Gets the bulk email type id.
        /// </summary>
        /// <value>The bulk email type id.</value>
        private int BulkEmailTypeId
        {
            get
            {
                int bulkEmailTypeId = 0;
                string bemtid = Request.QueryString["bemtid"];
                // Only a non-zero id is cached, so a missing or unparsable "bemtid" yields 0 and
                // the query string is read again on every access.
                if (_bulkEmailTypeId == 0 && !string.IsNullOrEmpty(bemtid) && Int32.TryParse(bemtid, out bulkEmailTypeId))
                {
                    _bulkEmailTypeId = bulkEmailTypeId;
                }

                return _bulkEmailTypeId;
            }
        }

        protected DropDownList ddlFields;
        protected CheckBox chkIsCampaignTypeRelated;
        protected Button btnAddField;
        protected GridView gvBulkEmailTypeField;

        /// <summary>
        ///  Gets the dialog title.
        /// </summary>
        public override string Title
        {
            get { return "Bulk Email User Fields"; }
        }

        /// <summary>
        /// Gets the buttons to display.
        /// </summary>
        public override DialogButtons Buttons
        {
            get { return DialogButtons.Ok; }
        }

        /// <summary>
        /// Gets a value indicating whether [refresh parent on close].
        /// </summary>
        /// <value><c>true</c> if [refresh parent on close]; otherwise, <c>false</c>.</value>
        public override bool RefreshParentOnClose
        {
            // The parent is not refreshed on close.
            get { return false; }
        }

        #endregion

        #region Control Methods

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (!IsPostBack)
            {
                // load dropdown list with fields
                this.LoadUserFields();
                // The grid is bound only on the first request. After an add or delete it is
                // rebound explicitly so it shows the change.
                this.LoadBulkEmailTypeFields();

                // check rights
                if (!AdminContext.IsAuthorized(AdminSubsystem.BulkEmail, AdminOperation.Create))
                {
                    // The disabled state is set only on the first request and is carried across
                    // postbacks by the control's state.
                    btnAddField.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Called when the user presses OK.
        /// </summary>
        public override void OnOk()
        {
            base.OnOk();

            // close the dialog box
            this.OnDialogEvent(this, DialogEventResult.Ok, String.Empty, true);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Loads the user fields.
        /// </summary>
        private void LoadUserFields()
        {
            // Only the custom user fields of the current site are offered. The "Id" value field is
            // what the add handler parses back to an int.
            FieldCollection fields = _fieldService.GetCustomUserFields(AdminContext.Current.Site.Id);
            this.ddlFields.DataSource = fields;
            this.ddlFields.DataTextField = "FieldText";
            this.ddlFields.DataValueField = "Id";
            this.ddlFields.DataBind();
        }

        /// <summary>
        /// Handles the Click event of the btnAddField control.
        /// </summary>
        protected void btnAddField_Click(object sender, EventArgs e)
        {
            // The button is disabled only when the page is rendered, so a postback can still
            // arrive here. The right is checked again before anything is saved.
            if (!AdminContext.IsAuthorized(AdminSubsystem.BulkEmail, AdminOperation.Create))
            {
                return;
            }

            int selectedFieldId = 0;
            // An empty dropdown gives an empty SelectedValue, so the parse fails and the click
            // does nothing, with no message.
            if (!int.TryParse(ddlFields.SelectedValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out selectedFieldId))
            {
                return;
            }
            VerticalPlatform.Core.Data.Entities.BulkEmailTypeField bulkEmailTypeField = null;
            bulkEmailTypeField = _bulkEmailService.GetBulkEmailTypeField(this.BulkEmailTypeId, selectedFieldId);
            // This lookup covers every bulk email type of the site, including the current one.
            VerticalPlatform.Core.Data.Collections.BulkEmailTypeFieldCollection bulkEmailTypeFields = _bulkEmailService.GetBulkEmailTypeFieldsForTheSite(AdminContext.Current.Site.Id);
            bool found = false;

            foreach (VerticalPlatform.Core.Data.Entities.BulkEmailTypeField bletField in bulkEmailTypeFields)
            {
                if (bletField.FieldId == selectedFieldId)
                {
                    found = true;
                    break;
                }
            }

            // A field may be attached to at most one bulk email type per site. The check against
            // this type comes first, so a field already on this type gets that message rather than
            // the "another bulk email type" one, even though the site-wide scan also finds it.
            if (bulkEmailTypeField == null)
            {
                if (!found)
                {
                    bulkEmailTypeField = new VerticalPlatform.Core.Data.Entities.BulkEmailTypeField();
                    bulkEmailTypeField.BulkEmailTypeId = this.BulkEmailTypeId;
                    bulkEmailTypeField.FieldId = selectedFieldId;
                    bulkEmailTypeField.Enabled = true;

                    if (chkIsCampaignTypeRelated.Checked)
                    {
                        // Update also User Fields, which should include the values from the CampaignTypes relationship
                        VerticalPlatform.Core.Data.Entities.Field field = _fieldService.GetFieldById(selectedFieldId);
                        // Campaign type options can only be kept on a Check Box List field. For
                        // any other type, or an unknown field id, nothing is saved, not even a
                        // plain link.
                        if (field != null && field.FieldType == FieldType.CheckListBox)
                        {
                            // Save the BulkEmailTypeField as CampaignTypeRelated
                            bulkEmailTypeField.CampaignTypeRelated = true;
                            // The link is saved before the options are added. If adding options
                            // fails part way, the link stays saved.
                            _bulkEmailService.SaveBulkEmailTypeField(bulkEmailTypeField);

                            // Add all the Campaign Type names also as options of the selected user field
                            AddCampaignTypesAsOptions(field);
                            NotifyHelper.SetMessage("User field '" + ddlFields.SelectedItem.Text + "' saved.", "ok");
                        }
                        else
                        {
                            string msg = "Only fields of type Check Box List can be assigned to be updated on changes in campaign types.";
                            NotifyHelper.SetMessage(msg, "error");
                        }
                    }
                    else
                    {
                        // Save the BulkEmailTypeField as not CampaignTypeRelated
                        bulkEmailTypeField.CampaignTypeRelated = false;
                        _bulkEmailService.SaveBulkEmailTypeField(bulkEmailTypeField);
                        NotifyHelper.SetMessage("User field '" + ddlFields.SelectedItem.Text + "' saved.", "ok");
                    }

                    LoadBulkEmailTypeFields();
                }
                else
                {
                    NotifyHelper.SetMessage("This field is already added to another bulk email type.", "error");
                }
            }
            else
            {
                NotifyHelper.SetMessage("Selected field already added to this bulk email type.", "error");
            }
        }

        /// <summary>
        /// Submit only those Campaign Types as field options which are not already there
        /// </summary>
        private void AddCampaignTypesAsOptions(VerticalPlatform.Core.Data.Entities.Field field)
        {
            // Get all the campaign types related to the current BulkEmailType
            int pageSize = 10;
            int pageNumber = 1;
            string sortCriteria = "id";
            string sortDirection = "asc";
            var campaignTypeCollection = _bulkEmailService.GetCampaignTypesForBulkEmailType(BulkEmailTypeId, pageSize, pageNumber, sortCriteria, sortDirection);

            // The loop reads pages of 10 by ascending id until a page comes back empty. For
            // example, 23 campaign types give pages of 10, 10 and 3, then an empty page 4 ends the
            // loop after four calls. The fixed sort keeps pages from overlapping or skipping
            // entries.
            while (campaignTypeCollection.Count > 0)
            {
                // save
                foreach (CampaignType campaignType in campaignTypeCollection)
                {
                    // Check whether the Campaign Type was added into the Field Options already
                    VerticalPlatform.Core.Data.Entities.FieldOption fieldOption = _fieldService.GetFieldOptions(field.Id).FirstOrDefault(fo => fo.FieldOptionValue == campaignType.Name);

                    if (fieldOption == null)
                    {
                        // save into Field Option
                        VerticalPlatform.Core.Data.Entities.FieldOption item = new FieldOption();
                        item.FieldId = field.Id;
                        item.FieldOptionValue = campaignType.Name;
                        item.Enabled = true;
                        _fieldService.SaveFieldOption(item);
                    }
                }

                // next page
                pageNumber += 1;
                campaignTypeCollection = _bulkEmailService.GetCampaignTypesForBulkEmailType(BulkEmailTypeId, pageSize, pageNumber, sortCriteria, sortDirection);
            }
        }

        /// <summary>
        /// Loads the bulk email type user fields.
        /// </summary>
        private void LoadBulkEmailTypeFields()
        {
            VerticalPlatform.Core.Data.Collections.BulkEmailTypeFieldCollection bulkEmailTypeFields = _bulkEmailService.GetBulkEmailTypeFields(this.BulkEmailTypeId);
            this.gvBulkEmailTypeField.DataSource = bulkEmailTypeFields;
            this.gvBulkEmailTypeField.DataBind();
        }

        /// <summary>
        /// Handles the RowDataBound event of the gvBulkEmailTypeField control.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void gvBulkEmailTypeField_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                VerticalPlatform.Core.Data.Entities.BulkEmailTypeField bulkEmailTypeField = (VerticalPlatform.Core.Data.Entities.BulkEmailTypeField)e.Row.DataItem;

                if (bulkEmailTypeField != null)
                {
                    Literal ltlUserField = e.Row.FindControl("ltlUserField") as Literal;
                    if (ltlUserField != null)
                    {
                        // This makes one field lookup per grid row.
                        VerticalPlatform.Core.Data.Entities.Field field = _fieldService.GetField(bulkEmailTypeField.FieldId);
                        if (field != null)
                        {
                            ltlUserField.Text = field.FieldText;
                        }
                    }

                    CheckBox chkCampaignTypeRelated = e.Row.FindControl("chkCampaignTypeRelated") as CheckBox;
                    if (chkCampaignTypeRelated != null)
                    {
                        chkCampaignTypeRelated.Checked = bulkEmailTypeField.CampaignTypeRelated;
                    }

                    LinkButton lbtnDelete = e.Row.FindControl("lbtnDelete") as LinkButton;
                    if (lbtnDelete != null)
                    {
                        // check delete rights
                        if (AdminContext.IsAuthorized(AdminSubsystem.BulkEmail, AdminOperation.Delete))
                        {
                            // Invariant culture matches the parse in the RowCommand handler.
                            // Without delete rights no id is written and the link is disabled.
                            lbtnDelete.CommandArgument = bulkEmailTypeField.Id.ToString(CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            lbtnDelete.Enabled = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles the RowCommand event of the gvBulkEmailTypeField control.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void gvBulkEmailTypeField_RowCommand(object sender, CommandEventArgs e)
        {
            if (e.CommandName == "DeleteField")
            {
                // The command can be posted even though the link was disabled when rendered, so
                // the right is checked again here.
                if (!AdminContext.IsAuthorized(AdminSubsystem.BulkEmail, AdminOperation.Delete))
                {
                    return;
                }

                VerticalPlatform.Core.Data.Entities.BulkEmailTypeField bletField = _bulkEmailService.GetBulkEmailTypeField(Convert.ToInt32(e.CommandArgument, CultureInfo.InvariantCulture));
                VerticalPlatform.Core.Data.Entities.Field field = _fieldService.GetFieldById(bletField.FieldId);

                // Delete the field options related to Campaign Types if present
                if (field != null)
                {
                    // Options go first, then the link row. The row is deleted only when its field
                    // still resolves.
                    DeleteOptionsRelatedToCampaignTypes(field.Id);

                    // Delete the row from BulkEmailTypeField
                    _bulkEmailService.DeleteBulkEmailTypeField(Convert.ToInt32(e.CommandArgument, CultureInfo.InvariantCulture));
                    this.LoadBulkEmailTypeFields();
                }
            }
        }

        /// <summary>
        /// As we clean up from the book keeping table, clean up also all those options, which mapped to the Campaign Type names
        /// </summary>
        private void DeleteOptionsRelatedToCampaignTypes(int fieldId)
        {
            // Get all the campaign types related to the current BulkEmailType
            int pageSize = 10;
            int pageNumber = 1;
            string sortCriteria = "id";
            string sortDirection = "asc";
            var campaignTypeCollection = _bulkEmailService.GetCampaignTypesForBulkEmailType(BulkEmailTypeId, pageSize, pageNumber, sortCriteria, sortDirection);

            // Deleting options does not change the set of campaign types, so paging from page 1
            // stays stable while options are removed.
            while (campaignTypeCollection.Count > 0)
            {
                // delete
                foreach (CampaignType campaignType in campaignTypeCollection)
                {
                    // Check whether the Campaign Type was added into the Field Options
                    VerticalPlatform.Core.Data.Entities.FieldOption fieldOption = _fieldService.GetFieldOptions(fieldId).FirstOrDefault(fo => fo.FieldOptionValue == campaignType.Name);

                    if (fieldOption != null)
                    {
                        // delete the Field Option
                        try
                        {
                            _fieldService.DeleteFieldOption(fieldOption.Id);
                        }
                        catch (DataException dex)
                        {
                            Log.Error(dex);
                            NotifyHelper.SetMessage("All the user field options associated to Campaign Types could not be deleted since they are in use.", "ok");
                        }
                    }
                }

                // next page
                pageNumber += 1;
                campaignTypeCollection = _bulkEmailService.GetCampaignTypesForBulkEmailType(BulkEmailTypeId, pageSize, pageNumber, sortCriteria, sortDirection);
            }
        }

        #endregion
    }
}
