/*
 * Adds a vendor to a product, or edits one, within the in-memory vendor list kept by
 * ProductTabInformationModel. On the first request the form gets default settings, and when a
 * colIndx query value is present it is filled from the list entry at that index. OnSave checks the
 * manufacturer/seller choice and the vendor id, then checks for duplicates with IsVendorAdded and
 * IsAvailableManufacturer. AddProductVendor then appends a new entry or updates the indexed one,
 * and may copy the vendor's locations into the product's modified locations. Every outcome goes
 * back to the host through OnDialogEvent.
 */
using System;
using System.Globalization;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;

namespace EvlaRix.ModuleAdmin.Product
{
    public partial class AddVendor : DialogBase
    {
        private ProductService _productService = ServiceFactory.CreateService<ProductService>();
        private string _title;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Defaults are set only on the first request, so posted values survive postbacks.
            // ResetVendorDetail runs before SetVendorDetail, which relies on its cleared
            // manufacturer item.
            if (!this.Page.IsPostBack)
            {
                ResetVendorDetail();

                if (!string.IsNullOrEmpty(Request.QueryString["colIndx"]))
                {
                    SetVendorDetail();
                    _title = "Edit Vendor";
                }
            }
        
            // Runs on every request, postbacks included, so both visited flags are false after any
            // load of this dialog.
            ProductTabInformationModel.ProductTabInformation.VisitedActionsTab = false;
            ProductTabInformationModel.ProductTabInformation.VisitedLocationsTab = false;
        }

        public override string Title
        {
            get { return _title; } 
        }
            
        private ProductVendorInformationCollection ProductVendorList
        {
            get { return ProductTabInformationModel.ProductVendorList; }
        }

        private ContentLocationCollection ProductLocations
        {
            get { return ProductTabInformationModel.ModifiedLocations; }
        }

        /// <summary>
        /// Null means add mode and a number means edit mode. A non-numeric colIndx makes
        /// Convert.ToInt32 throw rather than fall back to add mode.
        /// </summary>
        private int? ProductVendorListIndex
        {
            get
            {
                if (!string.IsNullOrEmpty(Request.QueryString["colIndx"]))
                {
                    return Convert.ToInt32(Request.QueryString["colIndx"], CultureInfo.InvariantCulture);
                }

                return null;
            }
        }

        /// <summary>
        /// Gives 0 when prid is absent; AddProductVendor stores this value and later tests it to
        /// decide whether to copy locations.
        /// </summary>
        private int ProductId
        {
            get
            {
                if (!string.IsNullOrEmpty(Request.QueryString["prid"]))
                {
                    return Convert.ToInt32(Request.QueryString["prid"], CultureInfo.InvariantCulture);
                }

                return 0;
            }
        }

        /// <summary>
        /// The checks run in this order: an enabled manufacturer, a usable vendor id, at least one
        /// role, a single manufacturer, then duplicates. Each failure sends an Invalid event and
        /// nothing in the list changes.
        /// </summary>
        public override void OnSave()
        {
            bool isVendorAdded;

            int vendorId = 0;
            // The text box holds a vendor id, not a name. Text that is not a number leaves
            // vendorId at 0, which the next branch reports as incorrect or empty.
            int.TryParse(txtVendorName.Text, out vendorId);
            int editVendorId = 0;
            lblMessage.ForeColor = System.Drawing.Color.Red;
            string _errorMessage = string.Empty;           

            // Items[0] is used as the manufacturer option and Items[1] as the seller option
            // throughout this class.
            if (chklManufacSeller.Items[0].Selected && !chkVendorEnabled.Checked)
            {
                _errorMessage = "Manufacturer should be enabled.";
                OnDialogEvent(this, DialogEventResult.Invalid, _errorMessage);                
            }
            else if (vendorId == 0)
            {
                _errorMessage = "Vendor Id is incorrect or empty.";
                OnDialogEvent(this, DialogEventResult.Invalid, _errorMessage);
            }
            else
            {
                if (ProductVendorListIndex.HasValue)
                {
                    // editVendorId is the vendor id of the entry being edited and stays 0 in add
                    // mode; both IsAvailableManufacturer and the duplicate branches depend on
                    // this.
                    editVendorId = ProductTabInformationModel.ProductVendorList[ProductVendorListIndex.Value].Vendor.Id;
                }

                if (!chklManufacSeller.Items[0].Selected && !chklManufacSeller.Items[1].Selected)
                {
                    _errorMessage = "Please select manufacturer or seller.";
                    OnDialogEvent(this, DialogEventResult.Invalid, _errorMessage);
                }
                else if (chklManufacSeller.Items[0].Selected && IsAvailableManufacturer(editVendorId))
                {
                    _errorMessage = "A manufacturer is already added to the product.";
                    OnDialogEvent(this, DialogEventResult.Invalid, _errorMessage);
                }
                else
                {
                    if (editVendorId == 0)
                    {
                        if (!IsVendorAdded(vendorId))
                        {
                            isVendorAdded = AddProductVendor(vendorId);
                        }
                        else
                        {
                            _errorMessage = "The selected vendor '" + txtVendorName.Text + "' is already associated.";
                            OnDialogEvent(this, DialogEventResult.Invalid, _errorMessage);
                            return;
                        }
                    }
                    else
                    {
                        // Keeping the same vendor skips the duplicate check, because the edited
                        // entry would match itself. For example, an entry with vendor 15 saved
                        // again as 15 passes, but changing it to 22 fails if 22 is already listed.
                        if (editVendorId == vendorId)
                        {
                            isVendorAdded = AddProductVendor(vendorId);
                        }
                        else
                        {
                            if (!IsVendorAdded(vendorId))
                            {
                                isVendorAdded = AddProductVendor(vendorId);
                            }
                            else
                            {
                                _errorMessage = "The selected vendor '" + txtVendorName.Text + "' is already associated.";
                                OnDialogEvent(this, DialogEventResult.Invalid, _errorMessage);
                                return;
                            }                        
                        }
                    }

                    // AddProductVendor has already raised its own Invalid event when the vendor is
                    // missing or belongs to another site.
                    if (!isVendorAdded)
                    {
                        return;
                    }

                    if (chklManufacSeller.Items[0].Selected)
                    {
                        _errorMessage = "Manufacturer '" + txtVendorName.Text + "' associated.";
                        OnDialogEvent(this, DialogEventResult.Success, _errorMessage, true);
                    }
                    else
                    {
                        // The list now includes the entry just saved, so this only warns when no
                        // entry at all is marked as manufacturer.
                        if (!IsManufacturerAddedForAllvendors())
                        {
                            _errorMessage = "Vendor '" + txtVendorName.Text + "' associated, but there is no manufacturer for the product.";
                            OnDialogEvent(this, DialogEventResult.Success, _errorMessage, true);
                        }
                        else if (isVendorAdded)
                        {
                            _errorMessage = "Vendor '" + txtVendorName.Text + "' associated.";
                            OnDialogEvent(this, DialogEventResult.Success, _errorMessage, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true as soon as any entry is a manufacturer; an empty list gives false.
        /// </summary>
        private bool IsManufacturerAddedForAllvendors()
        {
            foreach (ProductVendorInformation info in ProductVendorList)
            {
                if (info.ProductVendor.IsManufacturer)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Rejects a vendor that is not found or belongs to another site. In add mode it appends a
        /// new entry and then fills it; in edit mode it changes the indexed entry in place, so the
        /// entry keeps its position in the list.
        /// </summary>
        private bool AddProductVendor(int vendorId)
        {
            bool result = false;
            ProductVendorInformation productVendorInformation;
            ProductVendor productVendor;
            Vendor vendor = _productService.GetVendor(vendorId);

            if (vendor == null || vendor.SiteId != AdminContext.Current.Site.Id)
            {
                string _errorMessage = "Vendor does not exist for this site.";
                OnDialogEvent(this, DialogEventResult.Invalid, _errorMessage);
                return result;
            }

            if (!ProductVendorListIndex.HasValue)
            {
                productVendorInformation = new ProductVendorInformation();
                productVendor = new ProductVendor();
                productVendorInformation.ProductVendor = productVendor;
                ProductVendorList.Add(productVendorInformation);
            }
            else
            {
                productVendorInformation = ProductTabInformationModel.ProductVendorList[ProductVendorListIndex.Value];
                productVendor = productVendorInformation.ProductVendor;
            }

            productVendorInformation.Vendor = vendor;
            productVendor.VendorId = vendor.Id;
            productVendor.ProductId = ProductId;
            productVendor.IsManufacturer = chklManufacSeller.Items[0].Selected;
            productVendor.IsSeller = chklManufacSeller.Items[1].Selected;
            productVendor.ShowGetQuote = chkShowGetQuote.Checked;
            productVendor.LeadEnabled = chkLeadEnabled.Checked;
            productVendor.Enabled = chkVendorEnabled.Checked;

            LocationService locationService = ServiceFactory.CreateService<LocationService>();
            ContentLocationCollection locations = locationService.GetContentLocations(ContentType.Vendor, vendor.Id);

            // Locations are copied only when the entry's ProductId is 0 (prid absent), the vendor
            // is marked as manufacturer, and the vendor has locations. The product's modified
            // locations are then replaced rather than merged.
            if (productVendorInformation.ProductVendor.ProductId == 0 && productVendor.IsManufacturer && locations.Count > 0)
            {
                ProductLocations.Clear();

                foreach (ContentLocation currentLocation in locations)
                {
                    // The fetched vendor location objects are retargeted to the product by
                    // resetting the content id and changing the content type.
                    currentLocation.ContentId = 0;
                    currentLocation.ContentType = ContentType.Product;
                    // The collection was just cleared, so the ids run -1, -2, -3 and so on, each
                    // one below the previous as Count grows after every Add.
                    currentLocation.Id = -(ProductLocations.Count + 1);
                    ProductLocations.Add(currentLocation);
                }
            }

            result = true;
            return result;
        }

        /// <summary>
        /// Scans the list by vendor id. The entry being edited is included, which is why OnSave
        /// skips this check when the vendor id is unchanged.
        /// </summary>
        private bool IsVendorAdded(int vendorId)
        {
            foreach (ProductVendorInformation info in ProductVendorList)
            {
                if (info.ProductVendor.VendorId == vendorId)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Defaults: seller checked, manufacturer unchecked, leads and vendor enabled, get-quote
        /// off.
        /// </summary>
        private void ResetVendorDetail()
        {
            chklManufacSeller.Items[0].Selected = false;
            chklManufacSeller.Items[1].Selected = true;
            chkShowGetQuote.Checked = false;
            chkLeadEnabled.Checked = true;
            chkVendorEnabled.Checked = true;
            _title = "Add Vendor";
        }

        /// <summary>
        /// With editVendorId 0, any manufacturer entry counts. Otherwise, the edited vendor's own
        /// entry is ignored. For example, if vendor 7 is the manufacturer, editing vendor 7 gives
        /// false but editing vendor 9 gives true.
        /// </summary>
        private bool IsAvailableManufacturer(int editVendorId)
        {
            foreach (ProductVendorInformation info in ProductVendorList)
            {
                if (editVendorId == 0)
                {
                    if (info.ProductVendor.IsManufacturer)
                        return true;
                }
                else
                {
                    if (info.ProductVendor.IsManufacturer && info.ProductVendor.VendorId != editVendorId)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only sets the manufacturer item when it is true, since ResetVendorDetail has already
        /// cleared it. The seller item is set both ways because its default is checked.
        /// </summary>
        private void SetVendorDetail()
        {
            if (ProductVendorListIndex.HasValue)
            {
                ProductVendor productVendor = ProductTabInformationModel.ProductVendorList[ProductVendorListIndex.Value].ProductVendor;

                if (productVendor != null)
                {
                    Vendor vendor = _productService.GetVendor(productVendor.VendorId);
                    // Shows the vendor id, matching the int parse in OnSave.
                    txtVendorName.Text = vendor.Id.ToString();

                    if (productVendor.IsManufacturer)
                    {
                        chklManufacSeller.Items[0].Selected = true;
                    }

                    if (productVendor.IsSeller)
                    {
                        chklManufacSeller.Items[1].Selected = true;
                    }
                    else
                    {
                        chklManufacSeller.Items[1].Selected = false;
                    }

                    chkShowGetQuote.Checked = productVendor.ShowGetQuote;
                    chkLeadEnabled.Checked = productVendor.LeadEnabled;
                    chkVendorEnabled.Checked = productVendor.Enabled;
                }
            }
        }
    }
}
