/*
 * Manages which admin users, drawn from the "Media Coordinator" and "Sales Person" roles, are
 * associated with the current vendor through the in-memory list
 * VendorInfoModel.AdminUserToVendors. OnInit first loads the two role records, then fills one
 * drop-down for each role with that role's users on the current site, then binds the grid to the
 * list. The role records must be loaded before binding, because RowDataBound compares each user's
 * roles against their ids to build a role label and a comma-joined id string. The add buttons
 * build an association and append it unless the same user is already linked to this vendor. Delete
 * removes an entry by grid row index, which matches the list position because the grid is bound
 * straight to the list.
 */
using System;
using VerticalPlatform.Admin.Web.UI;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;
using VerticalPlatform.Admin.Web;

namespace EvlaRix.ModuleAdmin.Vendors
{
    public class VendorAssignAccountsControl : ControlBase
    {
        #region Constants

        /// <summary>
        /// These names are used to fetch the role records, to fetch the users for each drop-down
        /// and as label text in the grid.
        /// </summary>
        private const string MediaCoordinatorUserRoleName = "Media Coordinator";
        private const string SalesPersonUserRoleName = "Sales Person";

        #endregion

        /// <summary>
        /// Set by PopulateUserRoles during OnInit; RowDataBound reads their Id for every row.
        /// </summary>
        private Role _mediaCoordinatorRole;
        private Role _salesPersonRole;

        protected DropDownList ddlMediaCoordinator;
        protected Button btnAddMediaCoordinator;

        protected DropDownList ddlSalesPerson;
        protected Button btnAddSalesPerson;

        protected GridView gvAdminUsers;

        UserService _userService = ServiceFactory.CreateService<UserService>();

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // Roles must be loaded first because LoadAdminUserGrid raises RowDataBound, which
            // reads _mediaCoordinatorRole and _salesPersonRole.
            PopulateUserRoles();
            LoadAdminUsers();
            LoadAdminUserGrid();
        }

        /// <summary>
        /// The text flag picks the lookup mode: true searches item text, false searches item
        /// values; the method returns true when any item matches.
        /// </summary>
        static bool IsItemAdded(string listDataItem, ListItemCollection listItemCollection, bool text)
        {
            ListItem listItem = new ListItem();
            if (text)
            {
                listItem = listItemCollection.FindByText(listDataItem);
            }
            else
            {
                listItem = listItemCollection.FindByValue(listDataItem);
            }

            var retVal = false;
            if (listItem != null)
            {
                retVal = true;
            }
            return retVal;
        }

        /// <summary>
        /// A duplicate is judged only by the user id and vendor id pair; no role is recorded, so a
        /// user already added through one role's button is rejected when added through the other.
        /// </summary>
        static bool ValidateAdminUserAssociation(AdminUserToVendor createdAssociation , AdminUserToVendorCollection existingAssociations)
        {
            var retVal = true;
            foreach (var items in existingAssociations)
            {
                if (items.UserId == createdAssociation.UserId && items.VendorId == createdAssociation.VendorId)
                {
                    retVal = false;
                    break;
                }
            }
            return retVal;
        }

        static void PopulateDropDownData(UserCollection adminUsers, DropDownList ddlAdminUsers)
        {
            foreach(var adminUser in adminUsers)
            {
                // Each item shows "First Last" and holds the user id in invariant culture, which
                // the add handlers convert back into an int.
                ddlAdminUsers.Items.Add(new ListItem(adminUser.FirstName + " " + adminUser.LastName,adminUser.Id.ToString(CultureInfo.InvariantCulture)));
            }
        }
        private void LoadAdminUserGrid()
        {
            // Binding the list itself keeps grid row N equal to list item N, which RowDeleting
            // relies on.
            gvAdminUsers.DataSource = VendorInfoModel.AdminUserToVendors;
            gvAdminUsers.DataBind();
        }

        private void PopulateUserRoles()
        {
            _mediaCoordinatorRole = _userService.GetRoleByName(MediaCoordinatorUserRoleName);
            _salesPersonRole      = _userService.GetRoleByName(SalesPersonUserRoleName);
        }
        
        private void LoadAdminUsers()
        {
            //Populate all the media coordinators
            var mediaCoordinators = _userService.GetUsersForRolesBySiteId(AdminContext.Current.Site.Id, MediaCoordinatorUserRoleName);
            PopulateDropDownData(mediaCoordinators, ddlMediaCoordinator);            

            //Populate the Sales Person
            var salespersons = _userService.GetUsersForRolesBySiteId(AdminContext.Current.Site.Id, SalesPersonUserRoleName);
            PopulateDropDownData(salespersons, ddlSalesPerson);            
        }

        protected void gvAdminUsers_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Non-data rows carry no AdminUserToVendor, so the cast gives null and nothing is
            // filled in.
            AdminUserToVendor adminUser = e.Row.DataItem as AdminUserToVendor;

            if (adminUser != null)
            {

                //Get the role for the user and display it in the corresponding label
                var ltlAdminUserRole = e.Row.FindControl("ltlAdminUserRole") as Literal;

                //Also get the user role ids for delete option
                var ltlAdminUserId = e.Row.FindControl("ltlAdminUserId") as Literal;

                if (ltlAdminUserRole != null && ltlAdminUserId!=null)
                {
                    //get user roles for the user

                    var userRoles = _userService.GetUserRoles(adminUser.UserId);
                    foreach (UserRole userRole in userRoles)
                    {
                        // Each matching role is appended after any earlier one, e.g. a user
                        // holding both roles with the media coordinator role listed first shows
                        // "Media Coordinator / Sales Person", with the two ids joined by a comma.
                        if (userRole.RoleId == _mediaCoordinatorRole.Id)
                        {
                            if (string.IsNullOrEmpty(ltlAdminUserRole.Text))
                            {
                                ltlAdminUserRole.Text = MediaCoordinatorUserRoleName;
                                ltlAdminUserId.Text = userRole.Id.ToString(CultureInfo.InvariantCulture);
                            }
                            else
                            {
                                ltlAdminUserRole.Text = ltlAdminUserRole.Text + " / Media Coordinator";
                                ltlAdminUserId.Text = ltlAdminUserId.Text + "," + _mediaCoordinatorRole.Id.ToString(CultureInfo.InvariantCulture);
                            }
                           
                        }
                        if (userRole.RoleId == _salesPersonRole.Id)
                        {
                            if (string.IsNullOrEmpty(ltlAdminUserRole.Text))
                            {
                                ltlAdminUserRole.Text = SalesPersonUserRoleName;
                                ltlAdminUserId.Text = _salesPersonRole.Id.ToString(CultureInfo.InvariantCulture);
                            }
                            else
                            {
                                ltlAdminUserRole.Text = ltlAdminUserRole.Text + " / Sales Person";
                                ltlAdminUserId.Text   = ltlAdminUserId.Text + "," + _salesPersonRole.Id.ToString(CultureInfo.InvariantCulture);

                            }
                        }
                    }
                }

                var ltlAdminUserName = e.Row.FindControl("ltlAdminUserName") as Literal;
                if (ltlAdminUserName != null)
                {
                    // The display name is fetched per row by user id.
                    var user = _userService.GetUser(adminUser.UserId);
                    ltlAdminUserName.Text = user.FirstName + " " + user.LastName;
                }
                var lbtnDelete = e.Row.FindControl("lbtnDelete") as LinkButton;
                if (lbtnDelete != null)
                {
                    // The row index becomes the delete argument, and the tooltip and prompt reuse
                    // the role text built above.
                    lbtnDelete.CommandArgument = e.Row.RowIndex.ToString(CultureInfo.InvariantCulture);
                    lbtnDelete.ToolTip         = "Delete " + ltlAdminUserRole.Text;
                    // The browser confirm returns false when cancelled, which stops the postback,
                    // so the row is deleted only after the user agrees.
                    lbtnDelete.Attributes.Add("onclick", "return confirm('Are you sure you want to delete " + ltlAdminUserRole.Text + "?')");
                }


            }
        }
        
        protected void gvAdminUsers_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            // RowIndex is already an int; the list entry at that position is removed and the grid
            // rebound.
            int rowIndex = Convert.ToInt32(e.RowIndex, CultureInfo.InvariantCulture);
            VendorInfoModel.AdminUserToVendors.RemoveAt(rowIndex);
            LoadAdminUserGrid();
        }
        
        protected void btnAddMediaCoordinator_Click(object sender, EventArgs e)
        {
            //Get selected Media Coordinator
            if (ddlMediaCoordinator.SelectedIndex != -1)
            {
                AdminUserToVendor mediaCoordinatorToVendor = new AdminUserToVendor();
                // The selected value is the user id string written by PopulateDropDownData.
                mediaCoordinatorToVendor.UserId   = Convert.ToInt32(ddlMediaCoordinator.SelectedValue,CultureInfo.InvariantCulture);
                // The vendor comes from the shared model and the site from the current admin
                // context, so the association is scoped to both.
                mediaCoordinatorToVendor.VendorId = VendorInfoModel.Vendor.Id;
                mediaCoordinatorToVendor.SiteId   = AdminContext.Current.Site.Id;
                mediaCoordinatorToVendor.Enabled  = true;

                // A pair already present in the list is rejected with an error message instead of
                // being appended.
                if (ValidateAdminUserAssociation(mediaCoordinatorToVendor, VendorInfoModel.AdminUserToVendors))
                {
                    VendorInfoModel.AdminUserToVendors.Add(mediaCoordinatorToVendor);
                    LoadAdminUserGrid();
                }
                else
                {
                    NotifyHelper.SetMessage("Admin user has already been associated to the vendor.", "error");
                }
            }
            
        }

        protected void btnAddSalesPerson_Click(object sender, EventArgs e)
        {
            //Get selected Sales Person
            if (ddlSalesPerson.SelectedIndex != -1)
            {
                AdminUserToVendor salesPersonToVendor = new AdminUserToVendor();
                // This follows the same path as the media coordinator button; since the
                // association stores no role, the only difference is which drop-down supplies the
                // user id.
                salesPersonToVendor.UserId   = Convert.ToInt32(ddlSalesPerson.SelectedValue,CultureInfo.InvariantCulture);
                salesPersonToVendor.VendorId = VendorInfoModel.Vendor.Id; 
                salesPersonToVendor.SiteId   = AdminContext.Current.Site.Id; 
                salesPersonToVendor.Enabled  = true;
                if (ValidateAdminUserAssociation(salesPersonToVendor, VendorInfoModel.AdminUserToVendors))
                {
                    VendorInfoModel.AdminUserToVendors.Add(salesPersonToVendor);
                    LoadAdminUserGrid();
                }
                else
                {
                    NotifyHelper.SetMessage("Admin user has already been associated to the vendor.", "error");
                }
            }
        }

        
    }

}
