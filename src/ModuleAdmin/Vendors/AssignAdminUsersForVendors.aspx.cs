/*
 * Lets an administrator pick an admin user, build that user's list of vendors, and save it as the
 * user's complete set of vendor associations for the current site. The vendor ids are kept twice:
 * as items in the list box for display, and as a comma-separated string in a hidden field. The
 * save handler reads only the hidden field, so every add and remove keeps both in step. Choosing a
 * user reloads both from the stored associations, and saving deletes the user's existing
 * associations before writing one row per listed vendor.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;
using VerticalPlatform.Admin.Web.UI;
using System.Globalization;

namespace EvlaRix.ModuleAdmin.Vendors
{
    public partial class AssignAdminUsersForVendors : PageBase
    {
        private ProductService _productService = ServiceFactory.CreateService<ProductService>();
        private UserService _userService = ServiceFactory.CreateService<UserService>();
        /// <summary>
        /// Comma-separated role names passed as one string to the user service when filling the
        /// admin user drop-down.
        /// </summary>
        private const string AdminUserRoles = "Media Coordinator,Sales Person";

        /// <summary>
        /// The page declares the vendors subsystem with the Edit operation, while the add, remove
        /// and save controls are gated separately by the Add operation.
        /// </summary>
        protected override AdminSubsystem Subsystem
        {
            get
            {
                return AdminSubsystem.VendorsMgmt;
            }
        }
        protected override AdminOperation Operation
        {
            get
            {
                return AdminOperation.Edit;
            }
        }

        /// <summary>
        /// Looks the value up by display text when text is true, otherwise by item value, and
        /// reports whether a match exists.
        /// </summary>
        private static bool IsItemAdded(string listDataItem, ListItemCollection listItemCollection, bool text)
        {
            ListItem item = new ListItem();
            if (text)
            {
                item = listItemCollection.FindByText(listDataItem);
            }
            else
            {
                item = listItemCollection.FindByValue(listDataItem);
            }

            bool isItemAdded = false;

            if (item != null)
            {
                isItemAdded = true;
            }
            return isItemAdded;
        }

        /// <summary>
        /// The drop-down is filled only on the first request so postbacks keep the user's
        /// selection, while permission checks run on every request.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (!IsPostBack)
            {
                PopulateDropDownData();
                btnSave.Enabled = false;
            }

            SetPerrmittedActions();
        }

        private void SetPerrmittedActions()
        {
            // Without Add permission, every control that changes the vendor list or saves it is
            // disabled.
            if (!AdminContext.IsAuthorized(AdminSubsystem.VendorsMgmt, AdminOperation.Add))
            {
                btnAddVendor.Enabled = false;
                btnClear.Enabled = false;
                btnRemove.Enabled = false;
                btnSave.Enabled = false;
                txtVendor.Enabled = false;
            }
        }

        private void PopulateDropDownData()
        {
            UserCollection users = _userService.GetUsersForRolesBySiteId(AdminContext.Current.Site.Id, AdminUserRoles);
            // The "-1" placeholder is the value every handler checks to mean no admin user is
            // chosen.
            ddlAdminUsers.Items.Add(new ListItem("Select", "-1"));

            foreach (User user in users)
            {
                // Skips any user whose Id is already listed, so a user returned more than once
                // appears once.
                if (!IsItemAdded(user.Id.ToString(CultureInfo.InvariantCulture), ddlAdminUsers.Items, false))
                {
                    ddlAdminUsers.Items.Add(new ListItem(user.FirstName.ToString(), user.Id.ToString(CultureInfo.InvariantCulture)));
                }
            }
        }

        /// <summary>
        /// Checks in order that a user is chosen, that the vendor box is not blank, and that its
        /// text parses as an integer not already in the list; each failing case shows an error and
        /// empties the box.
        /// </summary>
        protected void btnAddVendor_Click(object sender, EventArgs e)
        {
            if (ddlAdminUsers.SelectedValue != "-1")
            {
                if (!string.IsNullOrEmpty(txtVendor.Text.Trim()))
                {
                    string vendorId = txtVendor.Text.Trim();
                    int vendorIdToAdd = 0;
                    if (int.TryParse(vendorId, out vendorIdToAdd) && !IsItemAdded(vendorId, lstbSelectedVendors.Items, false))
                    {
                        AddVendorToList(vendorIdToAdd);
                    }
                    else
                    {
                        NotifyHelper.SetMessage("Selected Vendor is already added to the list.", "error");
                        txtVendor.Text = string.Empty;
                    }
                }
                else
                {
                    NotifyHelper.SetMessage("Please select a Vendor.", "error");
                    txtVendor.Text = string.Empty;
                }
            }
            else
            {
                NotifyHelper.SetMessage("Please select an Admin User. ", "error");
                txtVendor.Text = string.Empty;
            }
        }

        /// <summary>
        /// Looks the vendor up by id and, if found, adds it to the list box and the hidden field
        /// together.
        /// </summary>
        private void AddVendorToList(int vendorId)
        {
            Vendor vendor = _productService.GetVendor(vendorId);

            if (vendor != null)
            {
                string vId = vendor.Id.ToString(CultureInfo.InvariantCulture);
                string name = string.Empty;

                // Display text is the name with the internal name in brackets, e.g. "Acme
                // (ACM-East)"; without an internal name it is the name alone.
                if (!string.IsNullOrEmpty(vendor.InternalName))
                {
                    name = vendor.Name + " (" + vendor.InternalName + ")";
                }
                else
                {
                    name = vendor.Name;
                }

                lstbSelectedVendors.Items.Add(new ListItem(name, vId));
                txtVendor.Text = string.Empty;
                // The hidden field, not the list box, is what btnSave_Click reads, so skipping
                // this step would leave the vendor visible but unsaved.
                AddToHiddenField(hdnSelectedVendors, vendor.Id);
                btnAddVendor.Enabled = true;
            }
            else
            {
                NotifyHelper.SetMessage("Please select a valid vendor. ", "error");
                txtVendor.Text = string.Empty;
            }
        }

        private void AddToHiddenField(HiddenField hdnControl, int vendorId)
        {
            // Appends with a leading comma only when the field already has content, e.g. "12" plus
            // 40 gives "12,40".
            if (!string.IsNullOrEmpty(hdnControl.Value))
            {
                hdnControl.Value = hdnControl.Value + "," + vendorId.ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                hdnControl.Value = vendorId.ToString(CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Rebuilds the id string without the given id, dropping empty pieces; e.g. "12,40,7" with
        /// 40 leaves 12 and 7, which are then rejoined through StringHelper.
        /// </summary>
        private void RemoveFromHiddenField(HiddenField hdnControl, int vendorId)
        {
            String[] vendors = hdnControl.Value.Split(',');
            List<int> newVendors = new List<int>();
            foreach (String value in vendors)
            {
                if (!string.IsNullOrEmpty(value))
                {
                        // Compares as invariant strings, so every occurrence of the id is dropped.
                        if (vendorId.ToString(CultureInfo.InvariantCulture) != value)
                        {
                            newVendors.Add(Convert.ToInt32(value, CultureInfo.InvariantCulture));
                        }
                }
            }
            hdnControl.Value = StringHelper.GetCommaSeparatedString<int>(newVendors, x => x.ToString(CultureInfo.InvariantCulture));
        }

        protected void btnRemove_Click(object sender, EventArgs e)
        {
            if (lstbSelectedVendors.SelectedIndex != -1)
            {
                // The id is read and removed from the hidden field before the list item is
                // removed, because RemoveAt changes which item is selected.
                int vendorId = Convert.ToInt32(lstbSelectedVendors.SelectedItem.Value, CultureInfo.InvariantCulture);
                RemoveFromHiddenField(hdnSelectedVendors, vendorId);
                lstbSelectedVendors.Items.RemoveAt(lstbSelectedVendors.SelectedIndex);
            }
        }

        /// <summary>
        /// Saving replaces the user's associations: existing ones are deleted, then one
        /// AdminUserToVendor is saved for each id in the hidden field.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            // Split always returns at least one element, so an empty field yields one empty
            // string, the length check passes, and the user's associations are deleted with none
            // added.
            string[] selectedVendors = hdnSelectedVendors.Value.Split(',');

            if (selectedVendors.Length > 0)
            {
                if (ddlAdminUsers.SelectedValue != "-1")
                {
                    _userService.DeleteAdminUserByUserId(Convert.ToInt32(ddlAdminUsers.SelectedValue, CultureInfo.InvariantCulture));
                    
                    foreach (string value in selectedVendors)
                    {
                        // Skips empty entries such as the one an empty hidden field produces.
                        if (!string.IsNullOrEmpty(value))
                        {
                            AdminUserToVendor adminUserToVendor = new AdminUserToVendor();

                            adminUserToVendor.UserId = Convert.ToInt32(ddlAdminUsers.SelectedValue, CultureInfo.InvariantCulture);
                            adminUserToVendor.VendorId = Convert.ToInt32(value, CultureInfo.InvariantCulture);
                            adminUserToVendor.SiteId = AdminContext.Current.Site.Id;

                            _userService.SaveUserToVendor(adminUserToVendor);
                        }
                    }

                    NotifyHelper.SetMessage("Admin User to Vendor associations have been saved successfully.", "ok");
                }
            }
        }

        /// <summary>
        /// Choosing a real user enables saving when permitted and rebuilds the role label, list box
        /// and hidden field from stored data; choosing the placeholder only disables saving.
        /// </summary>
        protected void ddlAdminUsers_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ddlAdminUsers.SelectedValue != "-1")
            {
                if (AdminContext.IsAuthorized(AdminSubsystem.VendorsMgmt, AdminOperation.Add))
                {
                    btnSave.Enabled = true;
                }

                // The list and hidden field are cleared first so vendors from the previously
                // selected user are not carried into this one.
                lstbSelectedVendors.Items.Clear();
                hdnSelectedVendors.Value = string.Empty;
                ltlSelectedAdminUsersRole.Text = string.Empty;

                UserRoleCollection userroles = _userService.GetUserRoles(Convert.ToInt32(ddlAdminUsers.SelectedValue, CultureInfo.InvariantCulture));

                foreach (UserRole userRole in userroles)
                {
                    // Role names are joined with " / ", e.g. "Sales Person / Media Coordinator".
                    if (!string.IsNullOrEmpty(ltlSelectedAdminUsersRole.Text))
                    {
                        ltlSelectedAdminUsersRole.Text = ltlSelectedAdminUsersRole.Text + " / " + _userService.GetRole(userRole.RoleId).Name;
                    }
                    else
                    {
                        ltlSelectedAdminUsersRole.Text = _userService.GetRole(userRole.RoleId).Name;
                    }
                }

                // Each stored association is loaded into both the list box and the hidden field,
                // with the same name format AddVendorToList uses, so an unchanged save writes the
                // same set back.
                AdminUserToVendorCollection adminUserVendors = _userService.GetAdminUserVendorAssociationsByUserId(Convert.ToInt32(ddlAdminUsers.SelectedValue, CultureInfo.InvariantCulture));

                if (adminUserVendors.Count > 0)
                {
                    foreach (AdminUserToVendor t in adminUserVendors)
                    {
                        Vendor vendor = _productService.GetVendor(t.VendorId);
                        ListItem item = new ListItem();
                        var name = string.Empty;

                        if (!string.IsNullOrEmpty(vendor.InternalName))
                        {
                            name = vendor.Name + " (" + vendor.InternalName + ")";
                        }
                        else
                        {
                            name = vendor.Name;
                        }

                        item.Text = name;
                        item.Value = vendor.Id.ToString(CultureInfo.InvariantCulture);

                        lstbSelectedVendors.Items.Add(item);

                        AddToHiddenField(hdnSelectedVendors, vendor.Id);
                    }
                }
            }
            else
            {
                btnSave.Enabled = false;
            }
        }

        /// <summary>
        /// Resets the user selection, vendor box, vendor list and role label.
        /// </summary>
        protected void btnClear_Click(object sender, EventArgs e)
        {
            ddlAdminUsers.SelectedIndex = -1;
            txtVendor.Text = string.Empty;
            lstbSelectedVendors.Items.Clear();
            ltlSelectedAdminUsersRole.Text = string.Empty;
        }
    }
}
