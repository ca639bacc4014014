/*
 * Builds a dialog that records a mapping from one user-type field to another, optionally gated on
 * a prerequisite field having a chosen option. On the first request the source, destination and
 * prerequisite dropdowns are filled from the current site's user-type fields, and the option list
 * starts with a single "None" entry. Changing the prerequisite refills the option list. OnSave
 * reads the four selections and gathers every validation failure into one message. It then either
 * saves an enabled FieldToField and resets the dropdowns, or rejects the dialog with that message.
 * The value -1 stands for "no prerequisite" or "no option" throughout.
 */
using System;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Globalization;

using VerticalPlatform.Core.Services;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Data.Collections;

using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;

using EvlaRix.Helpers;



namespace EvlaRix.Platform.PublicUser
{
    /// <summary>
    /// Add field mapping page.
    /// </summary>
    public partial class AddUserFieldsMapping : DialogBase
    {
        /// <summary>
        /// Field service object.
        /// </summary>
        private FieldService _fieldService = ServiceFactory.CreateService<FieldService>();

        /// <summary>
        /// Occurs when the page is loaded.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Lists are filled only on the first request; refilling them on a postback would clear
            // the selections before OnSave reads them.
            if (!IsPostBack)
            {
                LoadValidFields();
                LoadPrerequisiteFields();
                // Passing -1 seeds the option list with only the "None" entry, matching the "None"
                // prerequisite that is selected at first.
                LoadPrerequisiteFieldOptions(-1);
            }
        }

        /// <summary>
        /// Loads valid source and destination fields
        /// which are User type.
        /// </summary>
        private void LoadValidFields()
        {
            // Both lists are cleared first so the reload after a save does not append duplicate
            // items.
            ddlSourceFields.Items.Clear();
            ddlDestinationFields.Items.Clear();

            FieldCollection fields = _fieldService.GetFieldsBySiteAndType(
                AdminContext.Current.Site.Id, FieldType.User);

            // Source and destination receive identical items in the same order, so picking the
            // same field in both is possible and is rejected in OnSave.
            foreach (VerticalPlatform.Core.Data.Entities.Field field in fields)
            {
                ddlSourceFields.Items.Add(new ListItem(field.FieldText,
                  field.Id.ToString(CultureInfo.InvariantCulture)));
                ddlDestinationFields.Items.Add(new ListItem(field.FieldText,
                  field.Id.ToString(CultureInfo.InvariantCulture)));
            }
        }

        /// <summary>
        /// Loads prerequisite fields which are User type.
        /// </summary>
        private void LoadPrerequisiteFields()
        {
            ddlPrerequisiteFields.Items.Clear();
            // The "None" entry with value -1 comes first, so it is the default selection and means
            // no prerequisite in OnSave.
            ddlPrerequisiteFields.Items.Add(new ListItem("None", "-1"));

            FieldCollection fields = _fieldService.GetFieldsBySiteAndType(
                AdminContext.Current.Site.Id, FieldType.User);

            foreach (VerticalPlatform.Core.Data.Entities.Field field in fields)
            {
                ddlPrerequisiteFields.Items.Add(new ListItem(field.FieldText,
                  field.Id.ToString(CultureInfo.InvariantCulture)));
            }
        }

        /// <summary>
        /// Loads prerequisite field options.
        /// </summary>
        /// <param name="prerequisiteFieldId">
        /// The prerequisite field id.
        /// </param>
        private void LoadPrerequisiteFieldOptions(int prerequisiteFieldId)
        {
            ddlPrerequisiteFieldOptions.Items.Clear();
            // With no prerequisite the list holds only a "None" item, and its value -1 also tells
            // OnSave that no option was chosen.
            if (prerequisiteFieldId == -1)
            {
                ddlPrerequisiteFieldOptions.Items.Add(new ListItem("None", "-1"));
            }
            else
            {
                // Options show FieldOptionValue with their id as the value; a field without
                // options leaves the list empty.
                FieldOptionCollection fieldOptions = _fieldService.GetFieldOptions(
                  prerequisiteFieldId);

                foreach (FieldOption fieldOption in fieldOptions)
                {
                    ddlPrerequisiteFieldOptions.Items.Add(new ListItem(
                      fieldOption.FieldOptionValue,
                      fieldOption.Id.ToString(CultureInfo.InvariantCulture)));
                }
            }
        }

        /// <summary>
        /// Occurs when the prerequisite fields dropdown list changes.
        /// </summary>
        /// <param name="sender">Object that raises the event.</param>
        /// <param name="e">Event arguments.</param>
        protected void ddlPrerequisiteFields_SelectedIndexChange(
          object sender, EventArgs e)
        {
            // The selected value is either an id written with the invariant culture or the "-1" of
            // the None entry, so it parses back the same way.
            LoadPrerequisiteFieldOptions(int.Parse(
              ddlPrerequisiteFields.SelectedValue, CultureInfo.InvariantCulture));
        }
        #region IEditorDialog Members



        /// <summary>
        /// Occurs when Save method is called.
        /// </summary>
        public override void OnSave()
        {
            var message = new StringBuilder();

            FieldToField fieldToField = new FieldToField();
            int sourceFieldId = int.Parse(ddlSourceFields.SelectedItem.Value,
              CultureInfo.InvariantCulture);
            int destinationFieldId = int.Parse(ddlDestinationFields.SelectedItem.Value,
              CultureInfo.InvariantCulture);
            int prerequisiteFieldId = int.Parse(ddlPrerequisiteFields.SelectedItem.Value,
              CultureInfo.InvariantCulture);
            // SelectedItem is null when the option list is empty, for example for a prerequisite
            // field 7 that has no options; that becomes -1 and is then rejected by the
            // prerequisite-option check.
            int prerequisiteFieldOptionId = ddlPrerequisiteFieldOptions.SelectedItem == null ? -1 :
              int.Parse(ddlPrerequisiteFieldOptions.SelectedItem.Value,
              CultureInfo.InvariantCulture);

            // Both directions are looked up, so an existing A-to-B mapping blocks both another
            // A-to-B and a B-to-A.
            FieldToField existingMapping1 = _fieldService.GetFieldToField(
              sourceFieldId, destinationFieldId);
            FieldToField existingMapping2 = _fieldService.GetFieldToField(
              destinationFieldId, sourceFieldId);

            // Each check appends to the same message instead of returning, so all failures are
            // reported together and the save runs only when none were found.
            if (sourceFieldId == destinationFieldId)
            {
                message.Append("Cannot map between the same field. ");
            }

            if (existingMapping1 != null)
            {
                message.Append("Mapping already exists. ");
            }

            if (existingMapping2 != null)
            {
                message.Append("Mapping in the reverse direction exists. ");
            }

            if (prerequisiteFieldId != -1 && prerequisiteFieldOptionId == -1)
            {
                message.Append("Please select the prerequisite field option. ");
            }

            if (prerequisiteFieldId == sourceFieldId || prerequisiteFieldId == destinationFieldId)
            {
                message.Append("Prerequisite field cannot be the same as source or destination field. ");
            }

            if (string.IsNullOrEmpty(message.ToString()))
            {
                fieldToField.SourceFieldId = sourceFieldId;
                fieldToField.DestinationFieldId = destinationFieldId;
                // The prerequisite ids are assigned only for real selections, so a mapping saved
                // with "None" leaves them at whatever a new FieldToField holds.
                if (prerequisiteFieldId != -1)
                {
                    fieldToField.PrerequisiteFieldId = prerequisiteFieldId;
                }
                if (prerequisiteFieldOptionId != -1)
                {
                    fieldToField.PrerequisiteFieldOptionId = prerequisiteFieldOptionId;
                }
                fieldToField.Enabled = true;
                _fieldService.SaveFieldToField(fieldToField);

                // Reloading puts every dropdown back on its first item and the option list back to
                // "None", so the next mapping starts from a fresh form.
                LoadValidFields();
                LoadPrerequisiteFields();
                LoadPrerequisiteFieldOptions(-1);

                OnDialogEvent(this, DialogEventResult.Resolved, "Mapping added successfully.", true);
            }
            else
            {
                // The rejection carries all appended sentences in one string, for example two
                // failed checks give two sentences.
                OnDialogEvent(this, DialogEventResult.Rejected, message.ToString());
            }


        }

        /// <summary>
        /// Gets a value that indicates whether refresh parent ocurs
        /// when this dialog is closed.
        /// </summary>
        public override bool RefreshParentOnClose
        {
            get
            {
                // Returning true asks for the parent page to be refreshed when the dialog closes,
                // so a newly added mapping can show there.
                return true;
            }
        }

        /// <summary>
        /// Gets the title of this dialog.
        /// </summary>
        public override string Title
        {
            get
            {
                return "Add User Field Mapping";
            }
        }
        #endregion
    }
}
