/*
 * Lists all roles in a grid, with links on each row to edit the role in the AdminUserRole dialog,
 * open its permission page, or delete it. Two checks decide what each caller sees,
 * AdminContext.IsSuperUser and the IsSuperAdmin lookup. Either one unlocks editing the site super
 * admin role and the permission column, while deleting needs a super user. OnLoad binds the grid
 * on every request, and RowCommand deletes a role and binds again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;

namespace EvlaRix.Platform.User
{
        public partial class AddEditUserRoles : PageBase
        {
                #region Member variables

                /// <summary>
                /// Zero-based index into the grid's columns, so 3 is the fourth column, the one
                /// holding the permission links.
                /// </summary>
                private const int PermissionColumnIndex = 3;
                private UserService _userService = ServiceFactory.CreateService<UserService>();

                #endregion

                #region Properties

                protected override AdminSubsystem Subsystem
                {
                        get { return AdminSubsystem.Platform; }
                }

                protected override AdminOperation Operation
                {
                        get { return AdminOperation.View; }
                }

                /// <summary>
                /// Asks UserService on each read, so each bound row repeats the lookup.
                /// </summary>
                private bool IsSuperAdmin
                {
                        get
                        {
                                return (_userService.IsSiteSuperAdmin(AdminContext.Current.LoggedUser.Id));
                        }
                }

                #endregion

                #region Event handlers

                /// <summary>
                /// Binds on every request, postbacks included. Because postback events run after
                /// Load, RowCommand binds again after deleting.
                /// </summary>
                protected override void OnLoad(EventArgs e)
                {
                        base.OnLoad(e);

                        Title = "Add/Edit User Roles";

                        LoadRolesList();
                        // A popup link with no rlid value, which opens the AdminUserRole dialog in
                        // add mode.
                        lnkAdd.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AdminUserRole);

                        // Hides the whole permission column from callers who are neither super
                        // users nor site super admins. RowDataBound also hides the link on each
                        // row for the same callers.
                        if (!AdminContext.IsSuperUser && !(IsSuperAdmin) )
                        {
                                gvUserRolesList.Columns[PermissionColumnIndex].Visible = false;
                        }
                }

                #endregion

                #region Helper methods

                private void LoadRolesList()
                {
                        RoleCollection roles = _userService.GetRolesList();

                        gvUserRolesList.DataSource = roles;
                        gvUserRolesList.DataBind();
                }

                protected void gvUserRolesList_RowDataBound(object sender, GridViewRowEventArgs e)
                {
                        // Header and footer rows have no Role data item and are skipped.
                        Role role = e.Row.DataItem as Role;

                        if (role != null)
                        {
                                // Add edit user role link
                                HyperLink lnkEdit = e.Row.FindControl("lnkEdit") as HyperLink;

                                if (lnkEdit != null)
                                {
                                        // The edit link for the site super admin role is hidden
                                        // unless the caller is a super user or a site super admin.
                                        // The match is on the role name UserService reports.
                                        if (role.Name == _userService.SiteSuperAdminRoleName() && (!(AdminContext.IsSuperUser || IsSuperAdmin)))
                                        {
                                                lnkEdit.Visible = false;
                                        }
                                        else
                                        {
                                                Dictionary<string, string> data = new Dictionary<string, string>();

                                                // rlid is the query value AdminUserRole parses to
                                                // load the role. For example, role 7 yields rlid=7.
                                                data.Add("rlid", role.Id.ToString(CultureInfo.InvariantCulture));
                                                lnkEdit.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AdminUserRole, data);
                                        }
                                }

                                // Add user role permission link
                                HyperLink lnkPermission = e.Row.FindControl("lnkPermission") as HyperLink;

                                if (lnkPermission != null)
                                {
                                        if (AdminContext.IsSuperUser || IsSuperAdmin)
                                        {
                                                // The permission page URL is built from the role id
                                                // alone.
                                                lnkPermission.NavigateUrl = Navigation.GetUserPermissionUrl(role.Id);

                                        }
                                        else
                                        {
                                                lnkPermission.Visible = false;
                                        }

                                }

                                // Add delete role link
                                LinkButton lbtnDelete = e.Row.FindControl("lbtnDelete") as LinkButton;

                                if (lbtnDelete != null)
                                {
                                        // Only super users get a delete button. It asks for
                                        // browser confirmation and carries the role id as its
                                        // command argument.
                                        if (AdminContext.IsSuperUser)
                                        {
                                                lbtnDelete.OnClientClick = "return confirm('This will delete all the information of this role. Are you sure you want to delete?')";
                                                lbtnDelete.CommandArgument = role.Id.ToString(CultureInfo.InvariantCulture);
                                        }
                                        else
                                        {
                                                lbtnDelete.Visible = false;
                                        }
                                }
                        }
                }

                protected void gvUserRolesList_RowCommand(object sender, CommandEventArgs e)
                {
                        // Must match the command name set on the delete button in the markup. The
                        // argument is parsed with Convert, which throws for non-numeric text, and
                        // ids of 0 or less are ignored.
                        if (e.CommandName == "DeletRole")
                        {
                                int roleId = Convert.ToInt32((string)e.CommandArgument, CultureInfo.InvariantCulture);

                                if(roleId > 0)
{
                                        _userService.DeleteRoleInformation(roleId);
                                        LoadRolesList();
                                }
                        }
                }

                #endregion

        }
}
