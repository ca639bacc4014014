/*
 * Lets an administrator create or edit one mapping from an Active Directory group to a role,
 * optionally tied to one site, inside a dialog. OnInit reads the optional adgrid query value to
 * choose edit or add mode. On the first request it fills the group, role and site lists, and only
 * then does DisplayRoleData select the stored values, because a value can only be selected once
 * its item is in a list. On postback the lists keep their items and choices, and OnSave builds a
 * new ADGroupRole entity from the current selections, hands it to UserService and reports the
 * outcome through OnDialogEvent.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Web.Security;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Data.Collections;
using System.DirectoryServices;
using System.Security.Permissions;
using System.DirectoryServices.AccountManagement;
using System.Web.Hosting;

namespace EvlaRix.Platform.User
{
        public partial class ADGroupRole : DialogBase
        {
                #region Variables

                /// <summary>
                /// Id of the mapping being edited, taken from the adgrid query value. It stays 0 in
                /// add mode, and OnSave sends that 0 for a new mapping.
                /// </summary>
                private int _adgroupRoleId;
                private string _title;
                private UserService _userService = ServiceFactory.CreateService<UserService>();

                #endregion

                /// <summary>
                /// Asks UserService on every read whether the logged-in user is a site super admin.
                /// Nothing is cached between reads.
                /// </summary>
                private bool IsSuperAdmin
                {
                        get
                        {
                                return (_userService.IsSiteSuperAdmin(AdminContext.Current.LoggedUser.Id));
                        }
                }

                /// <summary>
                /// Runs on every request. The id and title are set before the first-request-only
                /// loading, so DisplayRoleData can see the id.
                /// </summary>
                [DirectoryServicesPermission(SecurityAction.LinkDemand)]
                protected override void OnInit(EventArgs e)
                {
                        base.OnInit(e);

                        if (!string.IsNullOrEmpty(Request.QueryString["adgrid"]))
                        {
                                // int.Parse with the invariant culture throws for a non-numeric
                                // value. For example, adgrid=12 edits mapping 12, while adgrid=abc
                                // stops the request with an exception.
                                _adgroupRoleId = int.Parse(Request.QueryString["adgrid"], CultureInfo.InvariantCulture);
                                _title = "Edit Active Directory Group Role";
                        }
                        else
                        {
                                _title = "Add Active Directory Group Role";
                        }

                        // Lists and stored values are loaded only on the first request. On
                        // postback the controls keep the user's choices, which OnSave then reads.
                        if (!IsPostBack)
                        {
                                LoadDomainUserGroupList();
                                LoadRoleList();
                                LoadSites();
                                // Must come after the three loaders, since it selects values among
                                // the items they add.
                                DisplayRoleData();
                        }
                }

                #region Helper Methods

                private void DisplayRoleData()
                {
                        // Skipped in add mode and when no mapping is found, leaving every list on
                        // its first item and the checkbox as the markup sets it.
                        if (_adgroupRoleId > 0)
                        {
                                VerticalPlatform.Core.Data.Entities.ADGroupRole adRole = _userService.GetADGroupRole(_adgroupRoleId);

                                if (adRole != null)
                                {
                                        ddlDomainUserGroup.SelectedValue = adRole.DomainUserGroup;

                                        // A mapping without a site leaves the site list on the
                                        // blank first item that LoadSites inserts.
                                        if (adRole.SiteId.HasValue)
                                        {
                                                ddlSite.SelectedValue = adRole.SiteId.ToString();
                                        }
                                        ddlRole.SelectedValue = adRole.RoleId.ToString(CultureInfo.InvariantCulture);
                                        chkEnabled.Checked = adRole.Enabled;
                                        ddlDomainUserGroup.SelectedValue = adRole.DomainUserGroup;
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
                /// Builds a fresh entity rather than loading the stored one, so every saved field
                /// comes from the form. The Id is 0 when adding and the adgrid value when editing.
                /// </summary>
                public override void OnSave()
                {
                        VerticalPlatform.Core.Data.Entities.ADGroupRole admRole = new VerticalPlatform.Core.Data.Entities.ADGroupRole();

                        admRole.Id = _adgroupRoleId;
                        admRole.RoleId = int.Parse(ddlRole.SelectedValue, CultureInfo.InvariantCulture);
                        admRole.Enabled = chkEnabled.Checked;
                        admRole.DomainUserGroup = ddlDomainUserGroup.SelectedValue;

                        // The blank site entry has an empty value, so choosing it leaves SiteId
                        // unset and the mapping is not tied to any site.
                        if (!string.IsNullOrEmpty(ddlSite.SelectedValue))
                        {
                                admRole.SiteId = int.Parse(ddlSite.SelectedValue, CultureInfo.InvariantCulture);
                        }

                        try
                        {
                                // Only a DataException from this call becomes an error event. On
                                // success, the message is built from the role's display text and
                                // the group name.
                                _userService.SaveADGroupRole(admRole);

                                string strMessage = "Role '" + ddlRole.SelectedItem.Text + "' successfully  mapped to domain group '" + admRole.DomainUserGroup + "' saved.";
                                OnDialogEvent(this, DialogEventResult.Ok, strMessage, true);
                        }
                        catch (DataException ex)
                        {
                                OnDialogEvent(this, DialogEventResult.Error, "Active directory group save failed");
                        }
                }

                private void LoadRoleList()
                {
                        RoleCollection roles = _userService.GetRolesList();

                        ddlRole.DataTextField = "Name";
                        ddlRole.DataValueField = "Id";
                        ddlRole.DataSource = roles;
                        ddlRole.DataBind();

	// Callers who are neither super users nor site super admins lose the site super admin role
	// from the list, so they cannot map a group to it. The item is found by its display text,
	// which must equal the name UserService reports.
	if (!AdminContext.IsSuperUser && !(IsSuperAdmin))
                        {
                                // Remove the super admin role as the current user is not a super user
                                if (ddlRole.Items != null && ddlRole.Items.Count > 0 && ddlRole.Items.FindByText(_userService.SiteSuperAdminRoleName()) != null)
                                {
                                        ddlRole.Items.Remove(ddlRole.Items.FindByText(_userService.SiteSuperAdminRoleName()));
                                }
                        }
                }

                /// <summary>
                /// Binds every site from SiteService, then puts a blank entry first so that no site
                /// is preselected by default.
                /// </summary>
                private void LoadSites()
                {
                        SiteService siteService = ServiceFactory.CreateService<SiteService>();

                        SiteCollection sites = siteService.GetSiteList();

                        ddlSite.DataTextField = "Name";
                        ddlSite.DataValueField = "Id";
                        ddlSite.DataSource = sites;
                        ddlSite.DataBind();

                        // Add an empty entry to the sites, just in case the role is not mapped to a specific site
                        ddlSite.Items.Insert(0, new ListItem(string.Empty, string.Empty));
                }

                /// <summary>
                /// When Active Directory support is off in configuration, nothing is added and the
                /// group list stays empty, so no group can be chosen.
                /// </summary>
                [DirectoryServicesPermission(SecurityAction.LinkDemand)]
                private void LoadDomainUserGroupList()
                {
                        // Load domain group list from active directory
                        if (Configuration.GetActiveDirectyEnable())
                        {

                                // The directory lookup runs under the hosting process identity
                                // rather than the identity of the request.
                                using (HostingEnvironment.Impersonate())
                                {
                                        // Without both a configured user name and password, the
                                        // context connects as the process identity. Otherwise the
                                        // second branch binds with the configured credentials.
                                        // Both branches then run the same search.
                                        if (string.IsNullOrEmpty(Configuration.ActiveDirectyUser) || string.IsNullOrEmpty(Configuration.ActiveDirectyPassword))
                                        {

                                                using (PrincipalContext context = new PrincipalContext(ContextType.Domain, Configuration.GetActiveDirectoryDomain()))
                                                {
                                                        using (GroupPrincipal group = new GroupPrincipal(context))
                                                        {
                                                                // "*" in this query-by-example filter matches any
                                                                // group name, so FindAll returns every group the
                                                                // context can reach in the domain.
                                                                group.Name = "*";
                                                                PrincipalSearcher search = new PrincipalSearcher();
                                                                search.QueryFilter = group;
                                                                PrincipalSearchResult<Principal> res = search.FindAll();

                                                                foreach (Principal result in res)
                                                                {
                                                                        // Each group name becomes both text and value. That
                                                                        // name is what DisplayRoleData selects and what
                                                                        // OnSave stores as DomainUserGroup.
                                                                        ddlDomainUserGroup.Items.Add(result.Name);
                                                                }
                                                        }
                                                }
                                        }
                                        else
                                        {
                                                using (PrincipalContext context = new PrincipalContext(ContextType.Domain, Configuration.GetActiveDirectoryDomain(), Configuration.ActiveDirectyUser, Configuration.ActiveDirectyPassword))
                                                {
                                                        using (GroupPrincipal group = new GroupPrincipal(context))
                                                        {
                                                                group.Name = "*";
                                                                PrincipalSearcher search = new PrincipalSearcher();
                                                                search.QueryFilter = group;
                                                                PrincipalSearchResult<Principal> res = search.FindAll();

                                                                foreach (Principal result in res)
                                                                {
                                                                        // Same as the branch above: group names are added in
                                                                        // the order the search returns them.
                                                                        ddlDomainUserGroup.Items.Add(result.Name);
                                                                }
                                                        }
                                                }
                                        }
                                }
                        }
                }

                #endregion


        }
}
