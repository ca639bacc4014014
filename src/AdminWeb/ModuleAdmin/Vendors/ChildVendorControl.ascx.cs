/*
 * Edits the vendor's child vendors, kept as ids in VendorInfoModel.ChildVendorList. Each load
 * fetches every listed vendor and binds the grid. Removing an id moves it to
 * RemovedChildVendorList, and adding one takes it back out of that list; both actions record the
 * id in ModifiedChildVendors. An add is refused for a blank or non-numeric entry, an unknown
 * vendor, the vendor itself, or an id that is already listed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;

namespace EvlaRix.ModuleAdmin.Vendors
{
    public partial class ChildVendorControl : ControlBase
    {
        private readonly ProductService _productService = ServiceFactory.CreateService<ProductService>();

        /// <summary>
        /// Reads the "vid" query-string value and returns 0 when it is missing or not an integer.
        /// </summary>
        private int VendorId
        {
            get
            {
                int result = 0;

                int vendorKey;
                if (int.TryParse(Request.QueryString["vid"], out vendorKey))
                {
                    result = vendorKey;
                }

                return result;
            }
        }
        
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Rebinds on every load, including postbacks. The handlers rebind again because
            // control events run after Load and change the list.
            this.LoadChildVendors();
        }

        private void LoadChildVendors()
        {
            VendorCollection childVendors = new VendorCollection();

            foreach (int childVendorId in VendorInfoModel.ChildVendorList)
            {
                // One GetVendor call per child id on every page load.
                Vendor childVendor = this._productService.GetVendor(childVendorId);
                childVendors.Add(childVendor);
            }

            this.gvChildVendorList.DataSource = childVendors;
            this.gvChildVendorList.DataBind();
        }

        protected void gvChildVendorList_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            Vendor childVendor = e.Row.DataItem as Vendor;

            if (childVendor != null)
            {
                Label lblVendorName = e.Row.FindControl("lblVendorName") as Label;

                if (lblVendorName != null)
                {
                    if (!string.IsNullOrEmpty(childVendor.InternalName))
                    {
                        // For example, Name "North" with InternalName "N1" displays as "North
                        // (N1)". Without an internal name only the name is shown.
                        lblVendorName.Text = childVendor.Name + " (" + childVendor.InternalName + ")";
                    }
                    else
                    {
                        lblVendorName.Text = childVendor.Name;
                    }
                }


                LinkButton lbtnRemove = e.Row.FindControl("lbtnRemove") as LinkButton;

                if (lbtnRemove != null)
                {
                    // The button carries the vendor id rather than the row index, so removal works
                    // by value and not by position.
                    lbtnRemove.CommandArgument = childVendor.Id.ToString(System.Globalization.CultureInfo.InvariantCulture);
                }
                
            }
        }


        protected void gvChildVendorList_RowCommand(object sender, CommandEventArgs e)
        {
            if (e.CommandName == "RemoveChildVendor")
            {
                int vendorId;

                if (int.TryParse(e.CommandArgument.ToString(), out vendorId))
                {
                    // Removal by value; the id is then recorded as removed and as modified, so the
                    // model keeps both the current list and the change.
                    VendorInfoModel.ChildVendorList.Remove(vendorId);

                    VendorInfoModel.RemovedChildVendorList.Add(vendorId);
                    VendorInfoModel.ModifiedChildVendors.Add(vendorId);
                    this.LoadChildVendors();
                }
            }
        }

        protected void btnAddChildVendors_Click(object sender, EventArgs e)
        {
            string childVendorId = this.txtChildVendors.Text.Trim();

            //validation logic
            if (this.ValidateVendor(childVendorId))
            {
                // The text box is cleared once the format checks pass, even if the vendor is then
                // rejected below.
                this.txtChildVendors.Text = string.Empty;

                int childVendorIdVal = 0;
                if (int.TryParse(childVendorId, out childVendorIdVal))
                {
                    var childVendor = _productService.GetVendor(childVendorIdVal);

                    // Rejects ids with no vendor and the vendor being edited, so a vendor cannot
                    // become its own child.
                    if (childVendor != null && VendorInfoModel.Vendor.Id != childVendor.Id)
                    {
                        // Adding back a vendor that was removed earlier drops it from the removed
                        // list, so it is not reported as both removed and added.
                        VendorInfoModel.RemovedChildVendorList.Remove(childVendor.Id);

                        if (!VendorInfoModel.ChildVendorList.Contains(childVendor.Id))
                        {
                            VendorInfoModel.ChildVendorList.Add(childVendor.Id);

                            VendorInfoModel.ModifiedChildVendors.Add(childVendor.Id);
                            this.LoadChildVendors();
                        }
                        else
                        {
                            NotifyHelper.SetMessage("Selected Vendor is already added as a Child Vendor.", "warning");
                        }
                        // The flag is set for any existing vendor other than itself, including one
                        // that was already a child.
                        VendorInfoModel.ProductSearchContentModified = true;
                    }
                    else
                    {
                        NotifyHelper.SetMessage("Please select a valid Vendor. ", "warning");
                    }
                }
            }
        }

        /// <summary>
        /// Checks only that an id was entered and that it is an integer. The caller checks whether
        /// the vendor exists, and each failure posts its own warning.
        /// </summary>
        private bool ValidateVendor(string childVendorIdValue)
        {
            bool isValid = true;
            if (!string.IsNullOrEmpty(childVendorIdValue))
            {
                int childVendorId = 0;
                if (!int.TryParse(childVendorIdValue, out childVendorId))
                {
                    isValid = false;
                    NotifyHelper.SetMessage("Please select a valid Vendor. ", "warning");
                }
            }
            else
            {
                isValid = false;
                NotifyHelper.SetMessage("Please select a Vendor. ", "warning");
            }
            return isValid;
        }
    }
}
