/*
 * Dialog that lists and edits the option-to-option mappings of one field-to-field mapping, whose
 * id arrives in the ftfmid query-string value. OnInit stores that id in _fieldToFieldId. Every
 * other member, including the Title getter, then uses it to read the field mapping, its source and
 * destination fields and their options from the field service, so it must be set before they run.
 * On the first request the two option drop-downs and the mapping grid are filled. After an add or
 * a delete both are rebuilt from the service.
 */
namespace EvlaRix.Platform.PublicUser
{
    #region Using Directives
    using System;
    using System.Globalization;
    using System.Web;
    using System.Web.UI.WebControls;
    using VerticalPlatform.Admin.Web;
    using VerticalPlatform.Admin.Web.UI;
    using VerticalPlatform.Core;
    using VerticalPlatform.Core.Data;
    using VerticalPlatform.Core.Data.Collections;
    using VerticalPlatform.Core.Data.Entities;
    using VerticalPlatform.Core.Services;
    using EvlaRix.Helpers;
    #endregion

    /// <summary>
    /// User field options mapping dialog.
    /// </summary>
    public partial class UserFieldOptionsMapping : DialogBase
    {
        #region Fields

        /// <summary>
        /// Field mapping id.
        /// </summary>
        private Int32 _fieldToFieldId;

        /// <summary>
        /// Field service.
        /// </summary>
        private FieldService _fieldService = ServiceFactory.CreateService<FieldService>();

        #endregion

        #region Protected functions

        /// <summary>
        /// On control initialization.
        /// </summary>
        /// <param name="e">Event data.</param>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // Get field mapping id.
            String mappingId = this.Request.QueryString["ftfmid"];

            // mId stays 0 when the value is missing or not an integer, for example "abc", and
            // _fieldToFieldId then keeps its default of 0; a value of "42" yields 42.
            Int32 mId = 0;
            if (!String.IsNullOrEmpty(mappingId) && Int32.TryParse(mappingId, out mId))
            {
                _fieldToFieldId = mId;
            }

            // The lists are filled only on the first request; on postbacks the drop-downs and grid
            // come back from view state, and the click and command handlers rebuild them
            // themselves after changing data.
            if (!IsPostBack)
            {
                // Without AddEdit rights the add button is disabled, but the lists are still
                // loaded so existing mappings can be viewed.
                if (!AdminContext.IsAuthorized(AdminSubsystem.Platform, AdminOperation.AddEdit))
                {
                    this.btnAddFieldOptionMapping.Enabled = false;
                }

                // Load options.
                this.LoadOptionsList();

                // Get existing mappings and display.
                this.DisplayOptionMappings();
            }
        }

        /// <summary>
        /// Load options list.
        /// </summary>
        private void LoadOptionsList()
        {
            // Both lists are cleared first because this method also runs after an add or delete;
            // without clearing, each reload would append duplicate options. Clearing also drops
            // the previous selection.
            this.ddlSourceOptions.Items.Clear();
            this.ddlDestinationOptions.Items.Clear();

            // Get field mapping.
            FieldToField fieldMapping = this._fieldService.GetFieldToField(this._fieldToFieldId);

            // Source and destination fields.
            Field sourceField = this._fieldService.GetFieldById(fieldMapping.SourceFieldId);
            Field destinationField = this._fieldService.GetFieldById(fieldMapping.DestinationFieldId);

            // Get options.
            FieldOptionCollection sourceOptions = this._fieldService.GetFieldOptions(sourceField.Id);
            FieldOptionCollection destinationOptions = this._fieldService.GetFieldOptions(destinationField.Id);

            // Fill in source field options.
            foreach (FieldOption fo in sourceOptions)
            {
                // Each option becomes an item with its display value as text and its id, formatted
                // with the invariant culture, as value; btnAddFieldOptionMapping_Click parses that
                // value back with the same culture.
                this.ddlSourceOptions.Items.Add(
                    new ListItem(fo.FieldOptionValue, fo.Id.ToString(CultureInfo.InvariantCulture)));
            }

            // Fill in destination field options.
            foreach (FieldOption fo in destinationOptions)
            {
                this.ddlDestinationOptions.Items.Add(
                    new ListItem(fo.FieldOptionValue, fo.Id.ToString(CultureInfo.InvariantCulture)));
            }
        }

        /// <summary>
        /// Display option mappings.
        /// </summary>
        private void DisplayOptionMappings()
        {
            // Get field mapping.
            FieldToField fieldMapping = this._fieldService.GetFieldToField(this._fieldToFieldId);

            // Source and destination fields.
            Field sourceField = this._fieldService.GetFieldById(fieldMapping.SourceFieldId);
            // Option mappings are fetched below by the source and destination field ids, not by
            // the field mapping id, so every option mapping stored for that field pair appears in
            // the grid.
            Field destinationField = this._fieldService.GetFieldById(fieldMapping.DestinationFieldId);

            // Get option mappings.
            FieldOptionToFieldOptionCollection optionMappings =
                this._fieldService.GetFieldOptionMappings(sourceField.Id, destinationField.Id);

            // Load in the grid.
            this.gvFieldOptionMapping.DataSource = optionMappings;
            this.gvFieldOptionMapping.DataBind();
        }

        /// <summary>
        /// On field options mapping row databound.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event data.</param>
        protected void gvFieldOptionMapping_RowDataBound(object sender, System.Web.UI.WebControls.GridViewRowEventArgs e)
        {
            // Only data rows carry a FieldOptionToFieldOption; header and footer rows give null
            // and are skipped.
            FieldOptionToFieldOption optionMapping = e.Row.DataItem as FieldOptionToFieldOption;

            if (optionMapping != null)
            {
                FieldOption so = this._fieldService.GetFieldOption(optionMapping.SourceFieldOptionId);
                FieldOption dsto = this._fieldService.GetFieldOption(optionMapping.DestinationFieldOptionId);

                // Get label.
                Literal srcText = e.Row.FindControl("ltlSourceFieldOption") as Literal;
                // Controls are found by the ids used in the grid template; a missing control is
                // skipped instead of failing the row.
                if (srcText != null)
                {
                    srcText.Text = so.FieldOptionValue;
                }

                Literal dstText = e.Row.FindControl("ltlDestinationFieldOption") as Literal;
                if (dstText != null)
                {
                    dstText.Text = dsto.FieldOptionValue;
                }

                // Get delete button.
                LinkButton lnkbtnDelete = e.Row.FindControl("lbtnDelete") as LinkButton;
                if (lnkbtnDelete != null)
                {
                    if (AdminContext.IsAuthorized(AdminSubsystem.Platform, AdminOperation.Delete))
                    {
                        // Option values are JavaScript-string encoded so quotes or backslashes in
                        // them keep the single-quoted literal intact; with values Yes and No the
                        // handler reads return confirm('Are you sure to remove mapping from Yes to
                        // No?'); and returning false on cancel stops the postback.
                        String deleteScript = "return confirm('Are you sure to remove mapping from {0} to {1}?');";
                        String final =
                            String.Format(
                                CultureInfo.InvariantCulture,
                                deleteScript,
                                HttpUtility.JavaScriptStringEncode(so.FieldOptionValue),
                                HttpUtility.JavaScriptStringEncode(dsto.FieldOptionValue));

                        // The command argument assigned after this carries the option mapping id,
                        // which gvFieldOptionMapping_RowCommand converts back to Int32.
                        lnkbtnDelete.Attributes.Add("onclick", final);

                        // Set command argument.
                        lnkbtnDelete.CommandArgument = optionMapping.Id.ToString(CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        // Without Delete rights the link stays visible but disabled and gets no
                        // command argument.
                        lnkbtnDelete.Enabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// On option mapping row command.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event data.</param>
        protected void gvFieldOptionMapping_RowCommand(object sender, System.Web.UI.WebControls.CommandEventArgs e)
        {
            // Delete rights are checked again on the server rather than relying only on the
            // disabled link; other command names skip the delete but still reach the reload below.
            if (e.CommandName == "DeleteMapping" && AdminContext.IsAuthorized(AdminSubsystem.Platform, AdminOperation.Delete))
            {
                String argument = Convert.ToString(e.CommandArgument, CultureInfo.InvariantCulture);
                try
                {
                    // Only a DataException is caught; it is logged and a failure message is set
                    // instead of the success one.
                    this._fieldService.DeleteFieldOptionMapping(Convert.ToInt32(argument, CultureInfo.InvariantCulture));
                    NotifyHelper.SetMessage("Mapping deleted successfully.", "ok");
                }
                catch (DataException ex)
                {
                    Log.Error(ex);
                    NotifyHelper.SetMessage("Mapping deletion failed.", "error");
                }
            }

            // Reload options.
            this.LoadOptionsList();

            // Reload grid.
            this.DisplayOptionMappings();
        }

        /// <summary>
        /// On add field option click handler.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event data.</param>
        protected void btnAddFieldOptionMapping_Click(object sender, EventArgs e)
        {
            FieldOptionToFieldOption optionMapping = new FieldOptionToFieldOption();

            // Get field mapping.
            FieldToField fieldMapping = this._fieldService.GetFieldToField(this._fieldToFieldId);

            // Source and destination fields.
            Field sourceField = this._fieldService.GetFieldById(fieldMapping.SourceFieldId);
            Field destinationField = this._fieldService.GetFieldById(fieldMapping.DestinationFieldId);

            // Get selected options.
            Int32 selectedSource = Int32.Parse(this.ddlSourceOptions.SelectedItem.Value, CultureInfo.InvariantCulture);
            // SelectedItem values are the option ids written by LoadOptionsList, parsed with the
            // same invariant culture.
            Int32 selectedDestination = Int32.Parse(this.ddlDestinationOptions.SelectedItem.Value, CultureInfo.InvariantCulture);

            // Check if mapping already exists.
            FieldOptionToFieldOption matchedMapping = null;
            // Duplicates are found by scanning every stored mapping for the field pair and
            // comparing both option ids; the first exact match ends the loop.
            FieldOptionToFieldOptionCollection existingMappings =
                this._fieldService.GetFieldOptionMappings(sourceField.Id, destinationField.Id);

            // Find the same one.
            foreach (FieldOptionToFieldOption existingMapping in existingMappings)
            {
                if (existingMapping.SourceFieldOptionId == selectedSource
                    && existingMapping.DestinationFieldOptionId == selectedDestination)
                {
                    matchedMapping = existingMapping;
                    break;
                }
            }

            // The equal-id check comes first, so equal ids show that message even if a matching
            // mapping also exists; for example source 7 to destination 7 is rejected, while 7 to 9
            // is saved unless that pair is already stored.
            if (selectedSource == selectedDestination)
            {
                NotifyHelper.SetMessage("Cannot map between the same field option.", "error");
            }
            else if (matchedMapping != null)
            {
                // There's already a match.
                NotifyHelper.SetMessage("Mapping already exists.", "error");
            }
            else
            {
                // No match, add new one.
                optionMapping.SourceFieldId = sourceField.Id;
                optionMapping.DestinationFieldId = destinationField.Id;
                // Field ids are stored along with option ids because GetFieldOptionMappings here
                // and DeleteFieldOptionMappings on the mappings page both find option mappings by
                // source and destination field id.
                optionMapping.SourceFieldOptionId = selectedSource;
                optionMapping.DestinationFieldOptionId = selectedDestination;
                optionMapping.Enabled = true;

                // No success message is set for an add; the rebuilt grid below shows the new row.
                this._fieldService.SaveFieldOptionMapping(optionMapping);
            }

            // Reload options.
            this.LoadOptionsList();

            // Reload grid.
            this.DisplayOptionMappings();
        }
        #endregion

        #region Public Overriden Properties

        /// <summary>
        /// Specifies if refresh parent page upon closing dialog.
        /// </summary>
        public override Boolean RefreshParentOnClose
        {
            get { return false; }
        }

        /// <summary>
        /// Ok button is available.
        /// </summary>
        public override DialogButtons Buttons
        {
            // Only an Ok button is offered; add and delete have already saved their changes by the
            // time the dialog closes.
            get { return DialogButtons.Ok; }
        }

        /// <summary>
        /// On button Ok clicked.
        /// </summary>
        public override void OnOk()
        {
            // The base OnOk runs first, then a DialogClosed event is raised with an empty result
            // string to close the dialog.
            base.OnOk();

            // Close dialog.
            this.OnDialogEvent(this, DialogEventResult.DialogClosed, String.Empty, true);
        }

        /// <summary>
        /// Gets the Page Title.
        /// </summary>
        public override String Title
        {
            // Each read makes three service calls; for a mapping from Country to Region it returns
            // "Options Mapping : Country -> Region".
            get
            {
                // Get field mapping.
                FieldToField fieldMapping = this._fieldService.GetFieldToField(this._fieldToFieldId);

                // Source and destination fields.
                Field sourceField = this._fieldService.GetFieldById(fieldMapping.SourceFieldId);
                Field destinationField = this._fieldService.GetFieldById(fieldMapping.DestinationFieldId);

                return "Options Mapping : " + sourceField.FieldText + " -> " + destinationField.FieldText;
            }
        }
        #endregion
    }
}
