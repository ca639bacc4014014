/*
 * A dialog that adds or edits a single role's name and enabled flag. OnInit reads the optional
 * rlid query value to choose edit mode and, on the first request, fills the form from the stored
 * role. OnSave builds a new Role from the form and passes it to UserService, reporting success, or
 * failure on a DataException, through OnDialogEvent.
 */
using System;
using System.Globalization;
using System.Web.Security;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core.Data.Entities;
using System.DirectoryServices;
using System.Security.Permissions;

namespace EvlaRix.Platform.User
{
        public partial class AdminUserRole : DialogBase
        {
                #region Variables

                /// <summary>
                /// Id of the role being edited, parsed from rlid. It stays 0 in add mode, and
                /// OnSave sends that 0 for a new role.
                /// </summary>
                private int _roleId;
                private string _title;
                private UserService _userService = ServiceFactory.CreateService<UserService>();

                #endregion

                [DirectoryServicesPermission(SecurityAction.LinkDemand)]
                protected override void OnInit(EventArgs e)
                {
                        base.OnInit(e);

                        if (!string.IsNullOrEmpty(Request.QueryString["rlid"]))
                        {
                                // int.Parse with the invariant culture throws for a non-numeric
                                // rlid.
                                _roleId = int.Parse(Request.QueryString["rlid"], CultureInfo.InvariantCulture);
                                _title = "Edit Role";
                        }
                        else
                        {
                                _title = "Add Role";
                        }

                        // The form is filled only on the first request, so on postback the name
                        // the user typed is kept for OnSave.
                        if (!IsPostBack)
                        {
                                DisplayRoleData();
                        }
                }

                #region Helper Methods

                private void DisplayRoleData()
                {
                        // In add mode, or if no role is found, the fields stay as the markup sets
                        // them.
                        if (_roleId > 0 )
                        {
                                Role role = _userService.GetRole(_roleId);

                                if (role != null)
                                {
                                        txtRoleName.Text = role.Name;
                                        chkEnabled.Checked = role.Enabled;

                                }
                        }

                }

                #endregion

                #region properties

                public override string Title
                {
                        get
                        {
                                return (_title);
                        }
                }

                #endregion

                #region Public Methods

                /// <summary>
                /// Builds a fresh Role from the form instead of loading the stored one. The name is
                /// saved exactly as typed, without trimming.
                /// </summary>
                public override void OnSave()
                {
                        Role role = new Role();

                        role.Id = _roleId;
                        role.Name = txtRoleName.Text;
                        role.Enabled = chkEnabled.Checked;

                        try
                        {
                                _userService.SaveRole(role);
                                OnDialogEvent(this, DialogEventResult.Ok, "User role '" + role.Name + "' saved.", true);
                        }
                        catch (DataException ex)
                        {
                                OnDialogEvent(this, DialogEventResult.Error, "User role save failed");
                        }
                }

                #endregion


        }
}
