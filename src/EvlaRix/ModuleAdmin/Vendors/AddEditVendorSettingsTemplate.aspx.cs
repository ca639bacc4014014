/*
 * Adds a vendor settings template, or edits one, inside the vendor's working list
 * `VendorInfoModel.ModifiedVendorSettingsTemplateInformationList`; `ProductService` is only read,
 * for the duplicate-name check. The template id comes from the `cid` query value and is cached on
 * first read. On the first request `OnLoad` fills the form from the matching list entry. `OnSave`
 * then validates the name and sort order. It either updates that entry in place or appends a new
 * entry with a temporary negative id, and raises the completion event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;

namespace EvlaRix.ModuleAdmin.Vendors
{
    public partial class AddEditVendorSettingsTemplate : DialogBase
    {
        /// <summary>
        /// Cached template id; it stays 0 while `cid` is absent or not an integer, and 0 is what
        /// `OnSave` treats as adding a new template.
        /// </summary>
        private int _settingsTemplateId = 0;
        private ProductService _productService = ServiceFactory.CreateService<ProductService>();
        private bool _editMode = false;

        public override string Title
        {
            get
            {
                return "Add/Edit Vendor Settings Template";
            }
        }

        /// <summary>
        /// Parses `cid` once and reuses the value; for example, `cid=7` yields 7 on every later
        /// read, while `cid=abc` yields 0.
        /// </summary>
        private int VendorettingsTemplateId
        {
            get
            {
                string queryId = Request.QueryString["cid"];
                int outId = 0;

                if ((_settingsTemplateId == 0) && (!string.IsNullOrEmpty(queryId)))
                {
                    if (int.TryParse(queryId, out outId))
                    {
                        _settingsTemplateId = outId;
                    }
                }
                return _settingsTemplateId;
            }
        }

        /// <summary>
        /// First entry in the working list whose template id matches the current id; null when no
        /// entry matches.
        /// </summary>
        private VendorSettingsTemplateInformation ModifiedVendorSettingsTemplateInformation
        {
            get
            {
                return VendorInfoModel.ModifiedVendorSettingsTemplateInformationList.FirstOrDefault(t => t.VendorSettingsTemplate.Id == this.VendorettingsTemplateId);
            }
        }

        private VendorSettingsTemplateInformationCollection ModifiedVendorSettingsTemplateInformations
        {
            get
            {
                return VendorInfoModel.ModifiedVendorSettingsTemplateInformationList;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Filling only on the first request keeps the values the user typed, which `OnSave`
            // reads on postback.
            if (!Page.IsPostBack)
            {
                LoadVendorSettingsTemplate();
            }
        }

        private void LoadVendorSettingsTemplate()
        {
            if (this.ModifiedVendorSettingsTemplateInformation != null)
            {
                VendorSettingsTemplate vendorSettingsTemplate = this.ModifiedVendorSettingsTemplateInformation.VendorSettingsTemplate;

                if (vendorSettingsTemplate != null)
                {
                    // `OnSave` stores the name HTML-encoded, so it is decoded here for editing.
                    txtSettingsTemplateName.Text = System.Web.HttpUtility.HtmlDecode(vendorSettingsTemplate.Name);
                    txtSortOrder.Text = vendorSettingsTemplate.SortOrder.ToString(CultureInfo.InvariantCulture);
                    chkEnabled.Checked = vendorSettingsTemplate.Enabled;
                }

                chkUpdateAllProducts.Checked = this.ModifiedVendorSettingsTemplateInformation.UpdateAllProducts;
            }
        }

        public override void OnSave()
        {
            bool addVendor = true;
            string vendorName = string.Empty;

            VendorSettingsTemplateCollection vendorSettingsList = _productService.GetVendorSettingsTemplateByVendorIdList(VendorInfoModel.Vendor.Id);
            // Compares the trimmed input with the names the service returns for the current
            // vendor, skipping the template being edited so it can keep its own name.
            if (vendorSettingsList.FirstOrDefault(t => t.Name == txtSettingsTemplateName.Text.Trim() && t.Id != this.VendorettingsTemplateId) != null)
            {
                addVendor = false;
                NotifyHelper.SetMessage("vendor settings template with the given name already exists. ", "error");
            }
            else
            {
                vendorName = StringHelper.HtmlEncode(txtSettingsTemplateName.Text.Trim());
            }

            int sortOrder = 0;

            // Accepts any integer of 0 or more; text such as "abc" or "-3" fails.
            if (!int.TryParse(txtSortOrder.Text.Trim(), out sortOrder) || sortOrder < 0)
            {
                addVendor = false;
                NotifyHelper.SetMessage("Please enter a positive integer as sort order.", "error");
            }

            // Both checks above always run, and either failure leaves the dialog open without
            // raising the completion event.
            if (addVendor)
            {
                VendorSettingsTemplateInformation vendorSettingsTemplateInformation = this.ModifiedVendorSettingsTemplateInformations.FirstOrDefault(m => m.VendorSettingsTemplate.Id == this.VendorettingsTemplateId);

                VendorSettingsTemplate vendorSettingsTemplate = null;

                if (vendorSettingsTemplateInformation != null)
                {
                    vendorSettingsTemplate = vendorSettingsTemplateInformation.VendorSettingsTemplate;
                    // Only set when an existing entry matched, and later used to pick the success
                    // message.
                    _editMode = true;
                }

                if (vendorSettingsTemplate == null)
                {
                    vendorSettingsTemplate = new VendorSettingsTemplate();
                }

                vendorSettingsTemplate.Name = vendorName;
                vendorSettingsTemplate.Enabled = chkEnabled.Checked;
                vendorSettingsTemplate.SortOrder = sortOrder;

                // A nonzero id means the entry already exists in the list, so it is updated in
                // place rather than appended.
                if (this.VendorettingsTemplateId != 0)
                {
                    this.ModifiedVendorSettingsTemplateInformation.UpdateAllProducts = chkUpdateAllProducts.Checked;
                    this.ModifiedVendorSettingsTemplateInformation.VendorSettingsTemplate = vendorSettingsTemplate;
                }
                else
                {
                    VendorSettingsTemplateInformation newVendorSettingsTemplateInformation = new VendorSettingsTemplateInformation();

                    LeadService newService = ServiceFactory.CreateService<LeadService>();

                    newVendorSettingsTemplateInformation.ModifiedActionContentInformationList.Clear();
                    // The new entry's action content list is filled from `LeadService` for the
                    // current site and the vendor settings template content type, with 0 as the
                    // content id.
                    newVendorSettingsTemplateInformation.ModifiedActionContentInformationList.AddRange(newService.GetActionContentInformation(AdminContext.Current.Site.Id, ContentType.VendorSettingsTemplate, 0));

                    newVendorSettingsTemplateInformation.VendorSettingsTemplate = vendorSettingsTemplate;

                    // New templates get ids below every id in the list. An empty list gives -1;
                    // ids {3, 8} give -3; ids {4, -2} give -3. This keeps them apart from existing
                    // ids, and from each other while negative ids remain the minimum.
                    if (this.ModifiedVendorSettingsTemplateInformations.Count == 0)
                    {
                        vendorSettingsTemplate.Id = -1;
                    }
                    else
                    {
                        int id = this.ModifiedVendorSettingsTemplateInformations.Min(l => l.VendorSettingsTemplate.Id);

                        if (id > 0)
                        {
                            vendorSettingsTemplate.Id = -1 * id;
                        }
                        else
                        {
                            vendorSettingsTemplate.Id = id - 1;
                        }
                    }

                    newVendorSettingsTemplateInformation.UpdateAllProducts = chkUpdateAllProducts.Checked;

                    this.ModifiedVendorSettingsTemplateInformations.Add(newVendorSettingsTemplateInformation);
                }

                // The message depends on whether an existing entry was found, not on the query id.
                if (_editMode)
                {
                    OnDialogEvent(this, DialogEventResult.Completed, "Vendor settings template changes added successfully.", true);
                }
                else
                {
                    OnDialogEvent(this, DialogEventResult.Completed, "Vendor settings template added successfully.", true);
                }
            }
        }
    }
}
