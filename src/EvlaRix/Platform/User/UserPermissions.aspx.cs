/*
 * Lets an administrator view and change which operations a role may perform in each subsystem,
 * with the role chosen by the "rlid" query-string value. On first load the grid is bound to all
 * subsystems, and each row's RowDataBound fills a checkbox list with that subsystem's operations,
 * ticking those the role already holds. The subsystem id goes into a hidden field in each row. On
 * save, each box is compared with the stored role mapping and sorted into one of two collections,
 * which go to the user service together in a single call.
 */
using System;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using System.Globalization;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Data.Collections;
using EvlaRix.Helpers;

namespace EvlaRix.Platform.User
{
    public partial class UserPermissions : PageBase
    {
        private UserService _userService = ServiceFactory.CreateService<UserService>();

        protected override AdminSubsystem Subsystem
        {
            get
            {
                return AdminSubsystem.System;
            }
        }

        protected override AdminOperation Operation
        {
            get
            {
                return AdminOperation.List;
            }
        }

        /// <summary>
        /// Re-read from the query string on every access. A missing or empty value gives 0, which
        /// makes OnLoad skip all role loading. A non-numeric value makes int.Parse throw a
        /// FormatException.
        /// </summary>
        private int RoleId
        {
            get 
            {
                string roleIdText = Request.QueryString["rlid"];
                if (!string.IsNullOrEmpty(roleIdText))
                {
                    return int.Parse(roleIdText, CultureInfo.InvariantCulture);
                }

                return 0;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            this.btnBack.PostBackUrl = Navigation.GetUserRoleListUrl();
            
            // With no role id the page shows only the back button and an empty grid.
            if (RoleId > 0)
            {
                Role role = _userService.GetRole(RoleId);
                this.Title = "Role Permissions - " + role.Name;
                this.lblHeader.Text = "Role Permissions - " + role.Name;

                SubsystemCollection subsystems = _userService.GetSubsystems();
                // The grid is bound only on the first request. On postbacks the rows and check
                // states the user posted are what btnSavePermission_Click reads, so rebinding here
                // would wipe the user's choices.
                if (!this.IsPostBack)
                {
                this.gvUserRolePermissions.DataSource = subsystems;
                this.gvUserRolePermissions.DataBind();
                }
            }            
        }

        /// <summary>
        /// Runs once per grid row during DataBind and links the rows to
        /// PopulateOperationCheckboxList. Header and footer rows are skipped, as are rows whose
        /// data item is not a Subsystem.
        /// </summary>
        protected void gvUserRolePermissions_RowDataBound(Object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                Subsystem subsystem = e.Row.DataItem as Subsystem;
                if (subsystem != null)
                {
                    Label lblSubsystem = e.Row.FindControl("lblSubsystem") as Label;
                    if (lblSubsystem != null)
                    {
                        lblSubsystem.Text = subsystem.Name;
                    }

                    //  Populate subsystem operations
                    CheckBoxList checklistOperations = e.Row.FindControl("chklOperations") as CheckBoxList;
                    if (checklistOperations != null)
                    {
                         bool hasOperations = this.PopulateOperationCheckboxList(checklistOperations, subsystem.Id);                        
                        //  Hide row if the subsystem has no operations.
                        if (!hasOperations)
                        {
                            e.Row.Visible = false;
                        }
                    }

                    // The save handler reads this hidden field back to learn which subsystem a
                    // posted row belongs to.
                    HiddenField hdnSubsystemId = e.Row.FindControl("hdnSubsystemId") as HiddenField;
                    if (hdnSubsystemId != null)
                    {
                        hdnSubsystemId.Value = subsystem.Id.ToString(CultureInfo.InvariantCulture);
                    }
                }
            }
        }

        /// <summary>
        /// Binds every operation of the subsystem as an item, with the operation Id as the value
        /// and Name as the text. It then ticks the items found in the role's operations for that
        /// subsystem. Returns false when the subsystem has no operations, so the caller can hide
        /// the row.
        /// </summary>
        private bool PopulateOperationCheckboxList(CheckBoxList checkboxList, int subsystemId)
        {
            bool hasOperations = false;
            OperationCollection subsystemOperations = _userService.GetOperations(subsystemId);
            OperationCollection roleOperations = _userService.GetOperations(this.RoleId, subsystemId);

            if (subsystemOperations.Count > 0)
            {
                hasOperations = true;
            }

            checkboxList.DataSource = subsystemOperations;
            checkboxList.DataValueField = "Id";
            checkboxList.DataTextField = "Name";
            checkboxList.DataBind();
            checkboxList.RepeatDirection = RepeatDirection.Horizontal;

            //  Set checked checkbox items.
            foreach (ListItem o in checkboxList.Items)
            {
                // Both sides are compared as invariant-culture strings. For example, a role
                // operation with Id 7 gives "7", which ticks the item whose value is "7". Each
                // item is checked against every role operation.
                foreach (Operation ro in roleOperations)
                {
                    if (o.Value == ro.Id.ToString(CultureInfo.InvariantCulture))
                    {
                        o.Selected = true;
                    }
                }
            }

            return hasOperations;
        }

        protected void btnSavePermission_Click(Object sender, EventArgs e)
        {
            RoleToSubsystemOperationCollection addedRoleSubsystemOperations = new RoleToSubsystemOperationCollection();
            RoleToSubsystemOperationCollection removedRoleSubsystemOperations = new RoleToSubsystemOperationCollection();

            // Only data rows are examined. If a row has no hidden field, or the field is empty,
            // subsystemId stays 0 for that row's lookups.
            foreach (GridViewRow row in this.gvUserRolePermissions.Rows)
            {
                if (row.RowType == DataControlRowType.DataRow)
                {
                    int subsystemId = 0;
                    HiddenField hdnSubsystemId = row.FindControl("hdnSubsystemId") as HiddenField;
                    if (hdnSubsystemId != null)
                    {
                        if (!string.IsNullOrEmpty(hdnSubsystemId.Value))
                        {
                            subsystemId = int.Parse(hdnSubsystemId.Value.Trim(), CultureInfo.InvariantCulture);
                        }
                    }

                    CheckBoxList checklistOperations = row.FindControl("chklOperations") as CheckBoxList;
                    if (checklistOperations != null)
                    {
                        foreach (ListItem o in checklistOperations.Items)
                        {
                            // Each checkbox needs its own service lookup to find an existing
                            // role-to-operation mapping for this role, subsystem and operation.
                            RoleToSubsystemOperation roleSubOperation = _userService.GetRoleToSubsystemOperation(this.RoleId, subsystemId, int.Parse(o.Value, CultureInfo.InvariantCulture));
                            if (roleSubOperation != null)
                            {
                                // An existing mapping whose box is now cleared goes into
                                // addedRoleSubsystemOperations. That collection is passed as the
                                // second argument to SaveRoleToSubsystemOperations.
                                if (!o.Selected)
                                {
                                    addedRoleSubsystemOperations.Add(roleSubOperation);
                                }
                            }
                            else
                            {
                                // A box that is ticked but has no mapping gets a new, enabled
                                // mapping built from the subsystem operation's Id. It goes into
                                // removedRoleSubsystemOperations, which is passed as the first
                                // argument. A ticked box with no matching subsystem operation is
                                // ignored.
                                if (o.Selected)
                                {
                                    SubsystemOperation subsystemOperation = _userService.GetSubsystemOperation(subsystemId, int.Parse(o.Value, CultureInfo.InvariantCulture));
                                    if (subsystemOperation != null)
                                    {
                                        roleSubOperation = new RoleToSubsystemOperation();
                                        roleSubOperation.SubsystemOperationId = subsystemOperation.Id;
                                        roleSubOperation.RoleId = this.RoleId;
                                        roleSubOperation.Enabled = true;
                                        removedRoleSubsystemOperations.Add(roleSubOperation);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Both collections are sent in one call, and its boolean result alone decides which
            // message is shown.
            bool saveSuccess = this._userService.SaveRoleToSubsystemOperations(removedRoleSubsystemOperations, addedRoleSubsystemOperations);
            if (saveSuccess)
            {
                NotifyHelper.SetMessage("Role permission saved.", "ok");
            }
            else
            {
                NotifyHelper.SetMessage("Role permission save failed.", "error");
            }
        }
    }
}
