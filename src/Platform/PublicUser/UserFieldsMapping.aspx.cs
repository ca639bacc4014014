/*
 * Admin page that lists the current site's field-to-field mappings in a grid, links each one to
 * the option mapping dialog and deletes mappings. OnLoad runs on every request, postbacks
 * included, and rebinds the grid from the field service. A delete command from a row removes the
 * option mappings of that field pair, then the field mapping, and rebinds again to show the
 * result. The page needs View rights, the add and option mapping links need Edit rights, and
 * deletion needs Delete rights.
 */
namespace EvlaRix.Platform.PublicUser
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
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
    /// User fields mapping page.
    /// </summary>
    public partial class UserFieldsMapping : PageBase
    {
        #region Fields

        /// <summary>
        /// Field service.
        /// </summary>
        private FieldService _fieldService = ServiceFactory.CreateService<FieldService>();

        /// <summary>
        /// Edit permissions.
        /// </summary>
        private Boolean? _hasEditPermission;

        #endregion

        #region Private Properties

        /// <summary>
        /// Edit permission.
        /// </summary>
        private Boolean EditPermission
        {
            get
            {
                // The Edit check is made at most once per request and cached in the nullable
                // field, since it is read for the add link and again for every grid row.
                if (!this._hasEditPermission.HasValue)
                {
                    this._hasEditPermission = AdminContext.IsAuthorized(AdminSubsystem.Platform, AdminOperation.Edit);
                }

                return this._hasEditPermission.Value;
            }
        }

        #endregion

        #region Overridden Properties

        /// <summary>
        /// Gets page subsystem.
        /// </summary>
        protected override AdminSubsystem Subsystem
        {
            get { return AdminSubsystem.Platform; }
        }

        /// <summary>
        /// Gets page operation.
        /// </summary>
        protected override AdminOperation Operation
        {
            // The page itself only requires View; edit and delete actions are gated separately in
            // the link setup and row handlers.
            get { return AdminOperation.View; }
        }

        #endregion

        #region Protected Functions

        /// <summary>
        /// Load required content on control load.
        /// </summary>
        /// <param name="e">Event data.</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The link is set up and the grid rebound on every request, not only the first.
            this.InitializeAddMappingLink();
            this.LoadFieldMappingsList();
        }

        /// <summary>
        /// Initializes the Add Field mapping link.
        /// </summary>
        private void InitializeAddMappingLink()
        {
            // With Edit rights the link opens the add-mapping popup; otherwise it is hidden
            // entirely rather than disabled.
            if (this.EditPermission)
            {
                this.lnkAddMapping.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AddFieldMapping, null);
            }
            else
            {
                this.lnkAddMapping.Visible = false;
            }
        }

        /// <summary>
        /// Load the available field mappings.
        /// </summary>
        private void LoadFieldMappingsList()
        {
            // Only mappings of the current admin site are listed.
            FieldToFieldCollection maps = this._fieldService.GetAllFieldToFieldMappings(AdminContext.Current.Site.Id);

            // Binding raises gvFieldMapping_RowDataBound once per mapping.
            this.gvFieldMapping.DataSource = maps;
            this.gvFieldMapping.DataBind(); // bind the data.
        }

        /// <summary>
        /// On field mapping row databound.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event data.</param>
        protected void gvFieldMapping_RowDataBound(object sender, System.Web.UI.WebControls.GridViewRowEventArgs e)
        {
            // Header and footer rows carry no FieldToField and give null, so they are left
            // untouched.
            FieldToField fieldMapping = e.Row.DataItem as FieldToField;

            if (fieldMapping != null)
            {
                // Each row looks up its source and destination fields, and the prerequisite field
                // and option when set, through separate service calls.
                Field sourceField = this._fieldService.GetFieldById(fieldMapping.SourceFieldId);
                Field destinationField = this._fieldService.GetFieldById(fieldMapping.DestinationFieldId);

                // Fill in field mapping id.
                Literal mapId = e.Row.FindControl("ltlId") as Literal;
                if (mapId != null)
                {
                    mapId.Text = fieldMapping.Id.ToString(CultureInfo.InvariantCulture);
                }

                // Fill in source field text.
                Literal srcText = e.Row.FindControl("ltlSourceField") as Literal;
                if (srcText != null)
                {
                    srcText.Text = sourceField.FieldText;
                }

                // Fill in destination field text.
                Literal dstText = e.Row.FindControl("ltlDestinationField") as Literal;
                if (dstText != null)
                {
                    dstText.Text = destinationField.FieldText;
                }

                // Fill in prerequisite fields.
                Literal preReqFieldText = e.Row.FindControl("ltlPrerequisiteField") as Literal;
                if (preReqFieldText != null)
                {
                    // When no prerequisite field or option is set, the matching literal keeps its
                    // template text.
                    if (fieldMapping.PrerequisiteFieldId.HasValue)
                    {
                        Field preReqField = this._fieldService.GetFieldById(fieldMapping.PrerequisiteFieldId.Value);
                        preReqFieldText.Text = preReqField.FieldText;
                    }
                }

                // Fill in prerequisite field option.
                Literal preReqFieldOption = e.Row.FindControl("ltlPrerequisiteFieldOption") as Literal;
                if (preReqFieldOption != null)
                {
                    if (fieldMapping.PrerequisiteFieldOptionId.HasValue)
                    {
                        FieldOption preReqOption = this._fieldService.GetFieldOption(fieldMapping.PrerequisiteFieldOptionId.Value);
                        preReqFieldOption.Text = preReqOption.FieldOptionValue;
                    }
                }

                // Get mapping hyperlink.
                HyperLink hlMapping = e.Row.FindControl("lnkFieldOptionsMapping") as HyperLink;
                if (hlMapping != null)
                {
                    if (this.EditPermission)
                    {
                        // The mapping id goes in the ftfmid parameter, which
                        // UserFieldOptionsMapping.OnInit parses into _fieldToFieldId; for mapping
                        // 42 the popup receives ftfmid set to 42.
                        Dictionary<String, String> parameters = new Dictionary<String, String>();
                        parameters.Add("ftfmid", fieldMapping.Id.ToString(CultureInfo.InvariantCulture));
                        hlMapping.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.UserFieldOptionsMapping, parameters);
                    }
                    else
                    {
                        // Without Edit rights the options link stays visible but disabled.
                        hlMapping.Enabled = false;
                    }
                }

                // Get delete button.
                LinkButton lnkbtnDelete = e.Row.FindControl("lbtnDelete") as LinkButton;
                if (lnkbtnDelete != null)
                {
                    if (AdminContext.IsAuthorized(AdminSubsystem.Platform, AdminOperation.Delete))
                    {
                        // Field texts are JavaScript-string encoded so quotes in them keep the
                        // confirm literal intact; cancelling the confirm returns false and stops
                        // the postback.
                        String deleteScript = "return confirm('Are you sure to remove mapping from {0} to {1}?');";
                        String final =
                            String.Format(
                                CultureInfo.InvariantCulture,
                                deleteScript,
                                HttpUtility.JavaScriptStringEncode(sourceField.FieldText),
                                HttpUtility.JavaScriptStringEncode(destinationField.FieldText));

                        lnkbtnDelete.Attributes.Add("onclick", final);

                        // Set command argument.
                        lnkbtnDelete.CommandArgument = fieldMapping.Id.ToString(CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        lnkbtnDelete.Enabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// On the grid field mapping row command.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event data.</param>
        protected void gvFieldMapping_RowCommand(object sender, System.Web.UI.WebControls.CommandEventArgs e)
        {
            // Delete rights are checked again on the server, independently of the disabled link.
            if (e.CommandName == "DeleteMapping" && AdminContext.IsAuthorized(AdminSubsystem.Platform, AdminOperation.Delete))
            {
                String argument = Convert.ToString(e.CommandArgument, CultureInfo.InvariantCulture);
                try
                {
                    // CommandArgument holds the mapping id set in RowDataBound; the mapping is
                    // reloaded to get its field pair.
                    Int32 mapId = Convert.ToInt32(argument, CultureInfo.InvariantCulture);
                    // Option mappings for the source and destination field pair are deleted before
                    // the field mapping itself, matching the field-pair key the option dialog uses
                    // to store and list them.
                    FieldToField fieldMapping = this._fieldService.GetFieldToField(mapId);

                    // Delete field option mapping.
                    this._fieldService.DeleteFieldOptionMappings(fieldMapping.SourceFieldId, fieldMapping.DestinationFieldId);

                    // Delete field mapping.
                    this._fieldService.DeleteFieldToField(fieldMapping.Id);

                    // Refresh.
                    this.LoadFieldMappingsList();

                    NotifyHelper.SetMessage("Mapping deleted successfully.", "ok");
                }
                catch (DataException ex)
                {
                    // Only DataException is caught; it is logged and reported, and the grid is not
                    // rebound a second time.
                    Log.Error(ex);

                    NotifyHelper.SetMessage("Mapping deletion failed.", "error");
                }
            }
        }

        #endregion
    }
}
