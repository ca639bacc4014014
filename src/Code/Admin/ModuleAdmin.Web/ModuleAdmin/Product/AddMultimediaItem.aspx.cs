/*
 * Runs an admin dialog that lists a product's multimedia entries in a grid and adds, edits or
 * deletes one entry at a time. The product comes from the "prid" query string, and the id of the
 * entry being edited lives in ViewState, so it survives postbacks. On every request OnInit refills
 * both dropdowns, rebinds the grid and recomputes the next sort order. Grid commands either load
 * an entry into the form or delete it. Save builds a MultimediaEntry from the form, saves it
 * through ProductService, then clears the form and rebinds the grid.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Collections;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;

namespace EvlaRix.ModuleAdmin.Product
{
    public partial class AddMultimediaItem : DialogBase
    {
        /// <summary>
        /// A new service instance is created for each page instance, that is, for each request.
        /// </summary>
        private ProductService _productService = ServiceFactory.CreateService<ProductService>();
        /// <summary>
        /// Holds one more than the highest sort order in the grid. It is only written, and it is
        /// shown through txtSortOrder.
        /// </summary>
        private int _nextSortOrder;

        public override string Title
        {
            get
            {
                string title = string.Empty;

                // The id is 0 until a grid Edit command stores one, so the title switches to edit
                // mode after that postback and back after Save or Reset.
                if (ProductMultimediaItemId == 0)
                {
                    title = "Add Multimedia Item";
                }
                else
                {
                    title = "Edit Multimedia Item";
                }

                return title;
            }
        }

        private int ProductMultimediaItemId
        {
            get
            {
                int productMultimediaItemId = 0;
                // An id of 0 means add mode. Save treats any positive value as an update of that
                // stored item.
                if (ViewState["ProductMultimediaItemId"] != null)
                {
                    productMultimediaItemId = (int)ViewState["ProductMultimediaItemId"];
                }

                return productMultimediaItemId;
            }
            set
            {
                ViewState["ProductMultimediaItemId"] = value;
            }
        }

        private int ProductId
        {
            get
            {
                int productId = 0;
                int tempProductId = 0;
                string qsProductId = Request.QueryString["prid"];

                // A missing or non-numeric "prid" gives 0. For example, "prid=42" gives 42 and
                // "prid=abc" gives 0.
                if (!string.IsNullOrEmpty(qsProductId) && int.TryParse(qsProductId, out tempProductId))
                {
                    productId = tempProductId;
                }

                return productId;
            }
        }


        public override DialogButtons Buttons
        {
            get
            {
                return DialogButtons.OK;
            }
        }

        protected override void OnInit(EventArgs e)
        {
            // The loads run on postbacks too, so the dropdowns and grid exist before events fire.
            // Items.Clear in each loader keeps repeated calls from adding duplicate options.
            base.OnInit(e);
            LoadMultimediaTypes();
            LoadLinkTypes();
            LoadProductMultimediaItemData();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The sort order is never typed by the user. It comes from getNextSortOrder or from an
            // entry loaded for editing.
            txtSortOrder.Enabled = false;   
        }

        public override void OnOk()
        {
            OnDialogEvent(this, DialogEventResult.OK, string.Empty, true);
        }

        private void LoadProductMultimediaItemData()
        {
            // Fetches the product's stored items and turns them into entries, so the grid and the
            // sort order calculation work on the same list.
            ProductMultimediaItemCollection _productMultimediaItem = _productService.GetMultimediaItems(this.ProductId);
            MultimediaEntryCollection multimediaEntries = _productService.GetMultimediaEntries(_productMultimediaItem);

            gvMultimediaItems.DataSource = multimediaEntries;
            gvMultimediaItems.DataBind();
            getNextSortOrder(multimediaEntries);
        }

        private void getNextSortOrder(MultimediaEntryCollection multimediaEntries)
        {
            // Starting at 0 means zero or negative sort orders never raise the maximum. An empty
            // list therefore yields 1.
            int _maxSortOrder = 0;

            if (multimediaEntries.Count != 0)
            {
                foreach (MultimediaEntry _multimediaEntry in multimediaEntries)
                {
                    // For example, entries with sort orders 3, 7 and 5 leave the maximum at 7, so
                    // the next sort order is 8.
                    if (_maxSortOrder < _multimediaEntry.SortOrder)
                    {
                        _maxSortOrder = _multimediaEntry.SortOrder;
                    }
                }
            }

            _nextSortOrder = _maxSortOrder + 1;
            txtSortOrder.Text = _nextSortOrder.ToString(CultureInfo.InvariantCulture);
        }

        private void LoadMultimediaTypes()
        {
            ddlMultimediaType.Items.Clear();
            // Each option's value is the enum's integer written as an invariant string. Enum.Parse
            // accepts that numeric form when the selection is read back.
            ddlMultimediaType.Items.Add(new ListItem(EnumHelper.GetMultimediaTypeName(MultimediaType.Image), ((int)MultimediaType.Image).ToString(CultureInfo.InvariantCulture)));
            ddlMultimediaType.Items.Add(new ListItem(EnumHelper.GetMultimediaTypeName(MultimediaType.Video), ((int)MultimediaType.Video).ToString(CultureInfo.InvariantCulture)));
        }

        private void LoadLinkTypes()
        {
            ddlLinkType.Items.Clear();
            ddlLinkType.Items.Add(new ListItem(EnumHelper.GetLinkTypeName(LinkType.None), ((int)LinkType.None).ToString(CultureInfo.InvariantCulture)));
            ddlLinkType.Items.Add(new ListItem(EnumHelper.GetLinkTypeName(LinkType.Same_Window), ((int)LinkType.Same_Window).ToString(CultureInfo.InvariantCulture)));
            ddlLinkType.Items.Add(new ListItem(EnumHelper.GetLinkTypeName(LinkType.New_Window), ((int)LinkType.New_Window).ToString(CultureInfo.InvariantCulture)));
        }

        private void PopulateMultimediaItem(MultimediaEntry multimediaEntry)
        {           
            // The id comes from ViewState. A value of 0 means the service receives an item with no
            // existing id.
            multimediaEntry.MultimediaItem.Id = ProductMultimediaItemId;
            multimediaEntry.MultimediaItem.ProductId = this.ProductId;
            multimediaEntry.MultimediaType = (MultimediaType)Enum.Parse(typeof(MultimediaType), ddlMultimediaType.SelectedValue.ToString());
            // The name and thumbnail link are lowercased with the current culture. The title is
            // only trimmed, and the target link is kept as typed.
            multimediaEntry.MediaItemName = txtName.Text.ToLower();       
            multimediaEntry.Title = txtTitle.Text.Trim();
            multimediaEntry.ThumbnailImageLink = txtThumbnailLink.Text.ToLower();
            
            // Only images take link settings from the form. For a video, LinkType and TargetLink
            // keep whatever the entry already held.
            if (multimediaEntry.MultimediaType == MultimediaType.Image)
            {
                multimediaEntry.LinkType = (LinkType)Enum.Parse(typeof(LinkType), ddlLinkType.SelectedValue);
                multimediaEntry.TargetLink = txtTargetLink.Text;
            }

            // Throws if the sort order text is empty or not an integer, since int.Parse has no
            // fallback here.
            multimediaEntry.SortOrder = int.Parse(txtSortOrder.Text.Trim(), CultureInfo.InvariantCulture);
        }

        private void ResetControls()
        {
            // Restores image mode. These control states match the image branch of
            // SetUiForMultimediaType.
            ddlMultimediaType.SelectedValue = ((int)MultimediaType.Image).ToString(CultureInfo.InvariantCulture);
            txtName.Text = String.Empty;
            txtTitle.Text = String.Empty;          
            txtThumbnailLink.Text = String.Empty;
            txtTargetLink.Text = String.Empty;
            ddlLinkType.SelectedValue = ((int)LinkType.Same_Window).ToString(CultureInfo.InvariantCulture);
            ddlLinkType.Enabled = true;
            txtTargetLink.Enabled = true;
            // Clearing the id returns the dialog to add mode, so the next Save creates a new item.
            ProductMultimediaItemId = 0;
            ltlMediaItem.Text = "Image Name";
        }

        protected void ddlMultimediaType_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetUiForMultimediaType((MultimediaType)Enum.Parse(typeof(MultimediaType), ddlMultimediaType.SelectedValue));
        }

        private void SetUiForMultimediaType(MultimediaType multimediaType)
        {
            // For videos, link fields are disabled and the label changes. RequiredFieldValidator1
            // is enabled only in this branch.
            if (multimediaType == MultimediaType.Video)
            {
                ddlLinkType.Enabled = false;
                txtTargetLink.Enabled = false;
                ltlMediaItem.Text = "Video Id ";
                RequiredFieldValidator1.Enabled = true;
            }
            else
            {
                ddlLinkType.Enabled = true;
                txtTargetLink.Enabled = true;
                ltlMediaItem.Text = "Image Name";
                RequiredFieldValidator1.Enabled = false;
            }
        }

        private void SetMultimediaItemValues(int productMultimediaItemid)
        {
            // Wraps the single item in a collection so it can reuse GetMultimediaEntries, then
            // reads the first resulting entry. If the item is not found or yields no entries, the
            // form is left unchanged.
            ProductMultimediaItem _productMultimediaItem = _productService.GetProductMultimediaItem(productMultimediaItemid);
            
            if (_productMultimediaItem != null)
            {
                ProductMultimediaItemCollection _productMultimediaItemCollection = new ProductMultimediaItemCollection();
                _productMultimediaItemCollection.Add(_productMultimediaItem);

                ICollection<MultimediaEntry> multimediaEntries = _productService.GetMultimediaEntries(_productMultimediaItemCollection);

                if (multimediaEntries.Count > 0)
                {
                    ddlMultimediaType.SelectedValue = ((int)multimediaEntries.First().MultimediaType).ToString(CultureInfo.InvariantCulture);

                    if (multimediaEntries.First().MultimediaType == MultimediaType.Image)
                    {
                        RequiredFieldValidator1.Enabled = false;                                     
                    }
                    else
                    {
                        RequiredFieldValidator1.Enabled = true;                     
                    }

                    txtName.Text = multimediaEntries.First().MediaItemName.ToString();
                    txtThumbnailLink.Text = multimediaEntries.First().ThumbnailImageLink.ToString();
                    txtTitle.Text = multimediaEntries.First().Title.ToString();

                    // Link fields are filled only for images, matching how PopulateMultimediaItem
                    // reads them back on save.
                    if (multimediaEntries.First().MultimediaType == MultimediaType.Image)
                    {
                        ddlLinkType.SelectedValue = ((int)multimediaEntries.First().LinkType).ToString(CultureInfo.InvariantCulture);
                        txtTargetLink.Text = multimediaEntries.First().TargetLink.ToString();
                    }
                   
                    txtSortOrder.Text = multimediaEntries.First().SortOrder.ToString(CultureInfo.InvariantCulture);
                    SetUiForMultimediaType(multimediaEntries.First().MultimediaType);
                }
            }          
        }

        protected void gvMultimediaItems_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                var multimediaEntry = (MultimediaEntry)e.Row.DataItem;

                if (multimediaEntry != null && multimediaEntry.MultimediaItem != null)
                {
                    // Exposes the item's id and sort order on the rendered row as an attribute, a
                    // CSS class and the row ID.
                    e.Row.Attributes.Add("sort_order", multimediaEntry.MultimediaItem.SortOrder.ToString(CultureInfo.InvariantCulture));
                    e.Row.CssClass = "row_" + multimediaEntry.MultimediaItem.Id.ToString(CultureInfo.InvariantCulture);
                    e.Row.ID = multimediaEntry.MultimediaItem.Id.ToString(CultureInfo.InvariantCulture);

                    var lblId = e.Row.FindControl("ltlId") as Literal;
                    if (lblId != null)
                    {
                        lblId.Text = multimediaEntry.MultimediaItem.Id.ToString(CultureInfo.InvariantCulture);
                    }

                    var lblType = e.Row.FindControl("ltltype") as Literal;
                    if (lblType != null)
                    {
                        lblType.Text = EnumHelper.GetMultimediaTypeName(multimediaEntry.MultimediaType);
                    }

                    var lblLinkType = e.Row.FindControl("ltlLinkType") as Literal;
                    if (lblLinkType != null)
                    {
                        lblLinkType.Text = EnumHelper.GetLinkTypeName(multimediaEntry.LinkType);
                    }

                    var lblSortOrder = e.Row.FindControl("ltlSortOrder") as Literal;
                    if (lblSortOrder != null)
                    {
                        lblSortOrder.Text = multimediaEntry.MultimediaItem.SortOrder.ToString(CultureInfo.InvariantCulture);
                    }

                    var linkBtnEdit = e.Row.FindControl("lbtnEdit") as LinkButton;
                    if (linkBtnEdit != null)
                    {
                        // Both command arguments carry the item id, which
                        // gvMultimediaItems_RowCommand parses back.
                        linkBtnEdit.CommandArgument = multimediaEntry.MultimediaItem.Id.ToString(CultureInfo.InvariantCulture);
                    }

                    var linkBtnDelete = e.Row.FindControl("lbtnDelete") as LinkButton;
                    if (linkBtnEdit != null)
                    {
                        linkBtnDelete.CommandArgument = multimediaEntry.MultimediaItem.Id.ToString(CultureInfo.InvariantCulture);
                        linkBtnDelete.OnClientClick = "return confirm('Are you sure to delete this item?')";
                    }
                }
            }
        }

        protected void gvMultimediaItems_RowCommand(object sender, CommandEventArgs e)
        {
            // Convert.ToInt32 throws if the argument is not numeric.
            int selectedPorductMMItemId = Convert.ToInt32(e.CommandArgument, CultureInfo.InvariantCulture);

            if (e.CommandName == "ItemEdit")
            {
                // The fields are filled before the id is stored. The id is set even when the item
                // could not be loaded. hdnEnabledUpDown is set to "false" while an entry is being
                // edited and back to "true" after Save or Reset.
                SetMultimediaItemValues(selectedPorductMMItemId);
                this.ProductMultimediaItemId = selectedPorductMMItemId;
                hdnEnabledUpDown.Value = "false";
            }
            else if (e.CommandName == "ItemDelete")
            {
                _productService.DeleteProductMultimediaItemData(selectedPorductMMItemId);
                // Rebinding after delete refreshes the grid and recomputes the next sort order
                // without the removed entry.
                LoadProductMultimediaItemData();
            }
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            ProductMultimediaItem _productMultimediaItem =  null;
            ProductMultimediaItemSettingCollection _productMultimediaItemSettingList = new ProductMultimediaItemSettingCollection();

            // When the stored item no longer exists, a new item is created below. The settings
            // list stays empty for any new item.
            if (ProductMultimediaItemId > 0)
            {
                _productMultimediaItem = _productService.GetProductMultimediaItem(ProductMultimediaItemId);
                _productMultimediaItemSettingList = _productService.GetProductMultimediaItemSettings(ProductMultimediaItemId);
            }

            if (_productMultimediaItem == null)
            {
                _productMultimediaItem = new ProductMultimediaItem();
            }

            // The entry wraps the item and its settings, and PopulateMultimediaItem writes the
            // form values into it before it is saved as a one-element collection.
            var multimediaEntry = new MultimediaEntry(_productMultimediaItem, _productMultimediaItemSettingList);
            PopulateMultimediaItem(multimediaEntry);
            var multimediaEntryCollection = new Collection<MultimediaEntry>();
            multimediaEntryCollection.Add(multimediaEntry);

            _productService.SaveMultimediaEntries(multimediaEntryCollection);

            // ProductId was copied from the query string in PopulateMultimediaItem, so a missing
            // or invalid "prid" skips the content-modified update.
            if (_productMultimediaItem.ProductId > 0)
            {
                _productService.UpdateProductContentModifiedStatus(_productMultimediaItem.ProductId.ToString(), true);
            }

            OnDialogEvent(this, DialogEventResult.Success, "Multimedia item saved.");
            // The form is reset before the grid is reloaded. This sequence leaves the dialog in
            // add mode with the saved entry listed and a fresh next sort order.
            ResetControls();
            LoadProductMultimediaItemData();
            hdnEnabledUpDown.Value = "true";
        }

        protected void btnReset_Click(object sender, EventArgs e)
        {
            // Discards any edit in progress by clearing the stored id and form, then refreshes the
            // grid and sort order.
            ResetControls();
            LoadProductMultimediaItemData();
            hdnEnabledUpDown.Value = "true";
        }
    }
}
