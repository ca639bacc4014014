/*
 * Shows every Active Directory group-to-role mapping in a grid, with links to edit each one in the
 * ADGroupRole dialog and, for super users, to delete it. OnLoad binds the grid on every request.
 * RowDataBound decides for each row which links appear and what id they carry. RowCommand deletes
 * the mapping named by a delete button and binds the list again.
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
using System.Web.Hosting;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;
using System.Security.Permissions;
using VerticalPlatform.Core.Data.CompositeEntities;

namespace EvlaRix.Platform.User
{
        public partial class AddEditDomainUserGroup : PageBase
        {
                #region Properties

                /// <summary>
                /// Subsystem and Operation are the values this page reports through its PageBase
                /// overrides.
                /// </summary>
                protected override AdminSubsystem Subsystem
                {
                        get { return AdminSubsystem.Platform; }
                }

                protected override AdminOperation Operation
                {
                        get { return AdminOperation.View; }
                }

                /// <summary>
                /// Queried from UserService on each read, so it can run once for every bound row
                /// that reaches the edit check.
                /// </summary>
                private bool IsSuperAdmin
                {
                        get
                        {
                                return (_userService.IsSiteSuperAdmin(AdminContext.Current.LoggedUser.Id));
                        }
                }

                #endregion

                #region Member variables

                private UserService _userService = ServiceFactory.CreateService<UserService>();

                #endregion

                #region Event handlers

                /// <summary>
                /// Binds on every request, postbacks included. Postback events fire after Load, so
                /// a delete in RowCommand has to bind again to show the shorter list.
                /// </summary>
                protected override void OnLoad(EventArgs e)
                {
                        base.OnLoad(e);

                        Title = "Add/Edit Domain User Group Roles Mapping";
                        LoadADgroupRoleList();
                        // A popup link with no adgrid value, which opens the ADGroupRole dialog in
                        // add mode.
                        lnkAdd.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.ADGroupRole);
                }

                #endregion

                #region Helper methods

                private void LoadADgroupRoleList()
                {
                        ADGroupRoleInformationCollection adgroupRoleInfo = _userService.GetADGroupRoleList();

                        gvADgroupRole.DataSource = adgroupRoleInfo;
                        gvADgroupRole.DataBind();
                }

                protected void gvADgroupRole_RowDataBound(object sender, GridViewRowEventArgs e)
                {
                        // Header and footer rows carry no data item, so the cast yields null and
                        // those rows are skipped.
                        ADGroupRoleInformation adactivedirectory = e.Row.DataItem as ADGroupRoleInformation;
                        if (adactivedirectory != null)
                        {
                                // Add edit role link
                                HyperLink lnkEdit = e.Row.FindControl("lnkEdit") as HyperLink;

                                if (lnkEdit != null)
                                {
                                        // A mapping to the site super admin role can be edited
                                        // only by super users or site super admins. For anyone
                                        // else the edit link is hidden.
                                        if (adactivedirectory.Role.Name == _userService.SiteSuperAdminRoleName() && (!(AdminContext.IsSuperUser || IsSuperAdmin)))
                                        {
                                                lnkEdit.Visible = false;
                                        }
                                        else
                                        {
                                                Dictionary<string, string> data = new Dictionary<string, string>();
                                                // The id travels as adgrid, the value the
                                                // ADGroupRole dialog parses to enter edit mode. For
                                                // example, mapping 5 yields adgrid=5.
                                                data.Add("adgrid", adactivedirectory.ADGroupRoleInfo.Id.ToString(CultureInfo.InvariantCulture));
                                                lnkEdit.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.ADGroupRole, data);
                                        }
                                }

                                // Add delete adactivedirectory link
                                LinkButton lbtnDelete = e.Row.FindControl("lbtnDelete") as LinkButton;

                                if (lbtnDelete != null)
                                {
                                        // Only super users get a delete button. It asks for
                                        // browser confirmation and carries the mapping id as its
                                        // command argument.
                                        if (AdminContext.IsSuperUser)
                                        {
                                                lbtnDelete.OnClientClick = "return confirm('This will delete all the information of this active directory group role mapping. Are you sure you want to delete?')";
                                                lbtnDelete.CommandArgument = adactivedirectory.ADGroupRoleInfo.Id.ToString(CultureInfo.InvariantCulture);
                                        }
                                        else
                                        {
                                                lbtnDelete.Visible = false;
                                        }
                                }
                        }
                }

                protected void gvADgroupRole_RowCommand(object sender, CommandEventArgs e)
                {
                        // The command name must match the one set on the delete button in the
                        // markup, or the click does nothing here.
                        if (e.CommandName == "DeletADgroupRole")
                        {
                                // Convert throws if the argument is not a whole number. Ids of 0
                                // or less are ignored, so nothing is deleted for them.
                                int adroleId = Convert.ToInt32((string)e.CommandArgument, CultureInfo.InvariantCulture);

                                if (adroleId > 0)
                                {
                                        _userService.DeleteADGroupRole(adroleId);
                                        LoadADgroupRoleList();
                                }
                        }
                }

                #endregion
        }
}
