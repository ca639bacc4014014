/*
 * Shows and edits one user's role assignments, both per site and for roles stored with no site.
 * OnInit reads the user id from the "uid" query value and, on the first request only, binds the
 * role list to both grids. Super users see both views plus a site dropdown, while other
 * administrators only get the per-site grid, fixed to the current site. GetAllSiteRoleIdList
 * caches the null-site roles in _allUserRoles and copies their ids into _rolesForAllSite. Those
 * ids disable boxes in the site grid and are left out of the site roles that OnSave passes to
 * SaveUserSiteRoleInformation.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;

namespace EvlaRix.Platform.User
{
    public class UserRoles : DialogBase
    {
        /// <summary>
        /// Given to whichever of lbtnAll or lbtnOther matches the view mvRoles is showing; the
        /// other gets CssClassForLink.
        /// </summary>
        private const String CssClassForSelectedLink = "roleListTab roleListSelecedTab";
        private const String CssClassForLink = "roleListTab";
        private UserService _userService = ServiceFactory.CreateService<UserService>();
        private SiteService _siteService = ServiceFactory.CreateService<SiteService>();
        private Int32 _userId;
        /// <summary>
        /// Holds the ids from _allUserRoles, or in OnSave the ids of the ticked rows in
        /// gvAllSiteRole. A role listed here is checked but disabled in gvRole and is never saved
        /// as a site role.
        /// </summary>
        private List<int> _rolesForAllSite = new List<int>();
        /// <summary>
        /// Filled lazily by GetAllSiteRoleIdList through GetUserRoles with a null site id, and set
        /// back to null after a super-user save so the next call reloads it.
        /// </summary>
        private UserRoleCollection _allUserRoles;
        protected LinkButton lbtnAll;
        protected LinkButton lbtnOther;
        protected MultiView mvRoles;
        protected View allSiteRoleView;
        protected HtmlGenericControl divAllSiteRole;
        protected GridView gvAllSiteRole;
        protected View selectedSiteRoleView;
        protected Panel pnlSite;
        protected DropDownList ddlSite;
        protected RequiredFieldValidator rfvSite;
        protected GridView gvRole;

        #region Properties

        public override DialogButtons Buttons
        {
            get
            {
                return DialogButtons.Save | DialogButtons.Close;
            }
        }

        public override String Title
        {
            get
            {
                return "User Roles";
            }
        }

        public override Boolean RefreshParentOnClose
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// determine whether the logged user is a site super admin
        /// </summary>
        /// <returns>Boolean</returns>
        private Boolean IsSuperAdmin
        {
            get
            {
                // Calls the user service on every read; OnInit reads it at most once per request.
                return _userService.IsSiteSuperAdmin(AdminContext.Current.LoggedUser.Id);
            }
        }

        #endregion Properties

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // When "uid" is missing, _userId stays 0. When it is present but not a number,
            // Int32.Parse throws.
            if (!String.IsNullOrEmpty(Request.QueryString["uid"]))
            {
                this._userId = Int32.Parse(Request.QueryString["uid"], CultureInfo.InvariantCulture);
            }

            // Binding only on the first request keeps the checkbox state the user posted back;
            // later handlers work on the rows already in the grids.
            if (!IsPostBack)
            {
                RoleCollection roles = _userService.GetRolesList();

                // remove product site super admin role
                if (!AdminContext.IsSuperUser && !this.IsSuperAdmin)
                {
                    // Hides the site super admin role from both grids unless the logged user is a
                    // super user or a site super admin.
                    roles.Remove(roles.FirstOrDefault(r => r.Name == _userService.SiteSuperAdminRoleName()));
                }

                //store list of role for current user

                this.GetAllSiteRoleIdList();

                //Check for Super User.
                if (AdminContext.IsSuperUser)
                {
                    //populate sites
                    DisplaySites();

                    //Display user all roles
                    this.gvAllSiteRole.DataSource = roles;
                    // DisplayAllSiteRoles walks gvAllSiteRole.Rows, so it must run after this
                    // DataBind and after GetAllSiteRoleIdList has filled _allUserRoles.
                    this.gvAllSiteRole.DataBind();
                    DisplayAllSiteRoles();

                    //Styling top links
                    this.lbtnAll.CssClass = CssClassForSelectedLink;
                    this.lbtnOther.CssClass = CssClassForLink;
                }
                else //This is the site or company administrator user.
                {
                    //Manage multiview
                    this.lbtnAll.Visible = false;
                    this.lbtnOther.Visible = false;
                    // Index 1 is the view that lbtnOther selects. With the tabs hidden, other
                    // administrators can only reach it.
                    this.mvRoles.ActiveViewIndex = 1;

                    //Manage Site
                    this.pnlSite.Visible = false;
                }

                this.gvRole.DataSource = roles;
                this.gvRole.DataBind();
                // For super users this matches the dropdown, because DisplaySites preselects the
                // current site.
                this.DisplayRolesForUser(AdminContext.Current.Site.Id);
            }
        }

        /// <summary>
        /// Builds a grouped dropdown. For each site type it adds a disabled heading with an empty
        /// value, then that type's sites sorted by name and indented. For example, type "Retail"
        /// with sites "B" and "A" yields "Retail", "    A", "    B".
        /// </summary>
        private void DisplaySites()
        {
            SiteCollection sites = _siteService.GetSiteList();
            SiteTypeCollection siteTypes = _siteService.GetSiteTypeList();

            foreach (var siteType in siteTypes)
            {
                // The empty value lets ddlSite_SelectedIndexChanged and Validate tell a heading
                // apart from a real site.
                ListItem site = new ListItem(siteType.SiteTypeName, String.Empty);
                site.Attributes.Add("disabled", "disabled");
                ddlSite.Items.Add(site);

                foreach (var s in sites.Where(s => s.SiteTypeId == siteType.Id).OrderBy(s => s.Name))
                {
                    // Decoding the entities gives non-breaking spaces, so the indent survives HTML
                    // whitespace collapsing.
                    ddlSite.Items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + s.Name, s.Id.ToString(CultureInfo.InvariantCulture)));
                }
            }

            ddlSite.SelectedValue = AdminContext.Current.Site.Id.ToString(CultureInfo.InvariantCulture);
        }

        protected void gvRole_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Header and footer rows have no Role data item, so the cast yields null and they are
            // skipped.
            Role role = e.Row.DataItem as Role;
            if (role != null)
            {
                CheckBox chkRole = e.Row.FindControl("chkRole") as CheckBox;
                if (chkRole != null)
                {
                    chkRole.Text = role.Name;
                }
            }
        }

        protected void gvAllSiteRole_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            Role role = e.Row.DataItem as Role;
            if (role != null)
            {
                CheckBox chkRole = e.Row.FindControl("chkRole") as CheckBox;
                if (chkRole != null)
                {
                    chkRole.Text = role.Name;
                }
            }
        }

        protected void ddlSite_SelectedIndexChanged(Object sender, EventArgs e)
        {
            // An empty value means a heading or no site, so all boxes are unchecked instead of
            // loading roles.
            if (String.IsNullOrEmpty(ddlSite.SelectedValue))
            {
                ClearUserRoles();
            }
            else
            {
                // Field values do not carry over between requests, so _rolesForAllSite must be
                // rebuilt before DisplayRolesForUser reads it.
                GetAllSiteRoleIdList();
                DisplayRolesForUser(Int32.Parse(ddlSite.SelectedValue, CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// display the user's roles for a site
        /// </summary>
        /// <param name="siteId">site id</param>
        private void DisplayRolesForUser(Int32 siteId)
        {
            // Get user's roles
            UserRoleCollection roles = _userService.GetUserRoles(_userId, siteId);

            // Mark roles user has as selected.
            foreach (GridViewRow row in gvRole.Rows)
            {
                int roleId = 0;
                // The grid's first column must render the role id as plain text; any other text
                // makes Int32.Parse throw.
                roleId = Int32.Parse(row.Cells[0].Text.Trim(), CultureInfo.InvariantCulture);

                CheckBox chkRole = row.FindControl("chkRole") as CheckBox;
                if (chkRole != null)
                {
                    // Each row is reset first because a box keeps the checked or disabled state
                    // left by the previous site.
                    chkRole.Enabled = true;
                    chkRole.Checked = false;
                    // Example: role 5 is assigned at this site and also with no site, so its box
                    // is checked and disabled. Role 7, assigned only here, is checked and can
                    // still be changed.
                    if (roles.Where(R => R.RoleId == roleId).Count() > 0)
                    {
                        chkRole.Checked = true;

                        //Check if role is assigned all site.
                        if (_rolesForAllSite.Contains(roleId))
                        {
                            chkRole.Enabled = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// clear user's roles
        /// </summary>
        private void ClearUserRoles()
        {
            // Mark all roles as not selected.
            foreach (GridViewRow row in gvRole.Rows)
            {
                CheckBox chkRole = row.FindControl("chkRole") as CheckBox;
                if (chkRole != null)
                {
                    // Enabled is left as it was; only the checked state is cleared.
                    chkRole.Checked = false;
                }
            }
        }

        public override Boolean Validate()
        {
            Boolean validated = true;
            // Only super users pick a site, so only they can post an empty selection.
            if (AdminContext.IsSuperUser)
            {
                if (String.IsNullOrEmpty(ddlSite.SelectedValue))
                {
                    validated = false;
                    OnDialogEvent(this, DialogEventResult.Error, "Please select a site.");
                }
            }

            return validated;
        }

        /// <summary>
        /// display all site's user roles
        /// </summary>
        private void DisplayAllSiteRoles()
        {
            // Mark all site roles as selected.
            foreach (GridViewRow row in gvAllSiteRole.Rows)
            {
                int roleId = 0;
                roleId = Int32.Parse(row.Cells[0].Text.Trim(), CultureInfo.InvariantCulture);

                CheckBox chkRole = row.FindControl("chkRole") as CheckBox;
                if (chkRole != null)
                {
                    // A box is ticked exactly when the user holds that role in _allUserRoles.
                    if (_allUserRoles.Where(R => R.RoleId == roleId).Count() > 0)
                    {
                        chkRole.Checked = true;
                    }
                    else
                    {
                        chkRole.Checked = false;
                    }
                }
            }
        }

        protected void lbtnAll_Click(Object sender, EventArgs e)
        {
            // Index 0 is the all-site role view.
            this.mvRoles.ActiveViewIndex = 0;

            //Top link look
            this.lbtnAll.CssClass = CssClassForSelectedLink;
            this.lbtnOther.CssClass = CssClassForLink;
        }

        protected void lbtnOther_Click(Object sender, EventArgs e)
        {
            this.mvRoles.ActiveViewIndex = 1;

            //Top link look
            this.lbtnOther.CssClass = CssClassForSelectedLink;
            this.lbtnAll.CssClass = CssClassForLink;
        }

        /// <summary>
        /// store all site's role in memory
        /// </summary>
        private void GetAllSiteRoleIdList()
        {
            // Loads once per request; a caller that needs fresh data must set _allUserRoles to
            // null first.
            if (_allUserRoles == null)
            {
                _allUserRoles = _userService.GetUserRoles(_userId, null);
            }

            // Cleared before refilling so that repeated calls do not add the same ids twice.
            _rolesForAllSite.Clear();
            foreach (UserRole userRole in _allUserRoles)
            {
                _rolesForAllSite.Add(userRole.RoleId);
            }
        }

        public override void OnSave()
        {
            UserRoleCollection roles = new UserRoleCollection();
            UserRoleCollection allSiteRoles = null;

            int siteId = 0;
            int roleId = 0;

            //Get site role assigned
            GetAllSiteRoleIdList();

            // For super users, the ticked all-site rows replace _rolesForAllSite. A role ticked in
            // the all-site view is then left out of the site roles, and a role unticked there can
            // be saved for the site again.
            if (AdminContext.IsSuperUser)
            {
                allSiteRoles = new UserRoleCollection();
                _rolesForAllSite.Clear();

                //Get all-site role seleted
                foreach (GridViewRow row in gvAllSiteRole.Rows)
                {
                    CheckBox chkRole = row.FindControl("chkRole") as CheckBox;
                    if (chkRole != null && chkRole.Checked)
                    {
                        roleId = Int32.Parse(row.Cells[0].Text.Trim(), CultureInfo.InvariantCulture);

                        UserRole allSiteRole = new UserRole();
                        allSiteRole.UserId = _userId;
                        allSiteRole.RoleId = roleId;
                        // A null SiteId is what marks this assignment as applying to no single
                        // site.
                        allSiteRole.SiteId = null;
                        allSiteRole.Enabled = true;
                        allSiteRoles.Add(allSiteRole);

                        //Update role list
                        if (!_rolesForAllSite.Contains(roleId))
                        {
                            _rolesForAllSite.Add(roleId);
                        }
                    }
                }

                siteId = Int32.Parse(ddlSite.SelectedValue, CultureInfo.InvariantCulture);
            }
            else
            {
                // Other administrators always save against the current site, and allSiteRoles
                // stays null for them.
                siteId = AdminContext.Current.Site.Id;
            }

            //Get selected roles
            foreach (GridViewRow row in gvRole.Rows)
            {
                roleId = Int32.Parse(row.Cells[0].Text.Trim(), CultureInfo.InvariantCulture);

                CheckBox chkRole = row.FindControl("chkRole") as CheckBox;
                // Example: all-site roles {2}, site grid ticks 2 and 4, so only role 4 is saved
                // for the site.
                if (!_rolesForAllSite.Contains(roleId) && chkRole != null && chkRole.Checked)
                {
                    UserRole siteRole = new UserRole();
                    siteRole.UserId = _userId;
                    siteRole.RoleId = roleId;
                    siteRole.SiteId = siteId;
                    siteRole.Enabled = true;
                    roles.Add(siteRole);
                }
            }

            try
            {
                //Save roles for users in context.
                _userService.SaveUserSiteRoleInformation(_userId, siteId, roles, allSiteRoles);

                // The cache is reset and the grid redrawn so the disabled boxes follow the
                // all-site roles just saved.
                if (AdminContext.IsSuperUser)
                {
                    _allUserRoles = null;
                    GetAllSiteRoleIdList();
                    DisplayRolesForUser(Int32.Parse(ddlSite.SelectedValue, CultureInfo.InvariantCulture));
                }

                OnDialogEvent(this, DialogEventResult.CommitChanges, "User role(s) assigned.", true);
            }
            catch (DataException)
            {
                // Only DataException is caught here; no error is logged, and the user sees just
                // the failure message.
                OnDialogEvent(this, DialogEventResult.Error, "User role save failed.");
            }
        }
    }
}
