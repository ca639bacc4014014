/*
 * Lets an admin queue products for one compression group and, on save, link each queued product to
 * that group. The Add button checks that both id boxes hold integers, that the group and product
 * exist and that the group is not the default one, then appends the product to the list box and
 * locks the group id box. Remove unlocks the group id box once the list is empty. OnSave writes
 * one enabled link per list item and reports duplicates as a warning rather than a failure.
 */
namespace EvlaRix.ModuleAdmin.Product
{
    using System;
    using System.Globalization;
    using System.Web.UI.WebControls;
    using VerticalPlatform.Admin.Web.UI;
    using VerticalPlatform.Core.Data;
    using VerticalPlatform.Core.Data.Entities;
    using VerticalPlatform.Core.Services;

    public partial class AddProductToGroup : DialogBase
    {
        private ProductService _productService = ServiceFactory.CreateService<ProductService>();

        protected void btnAdd_Click(object sender, EventArgs e)
        {
            if (ValidateForNumbers())
            {
                // Both ids have already passed TryParse in ValidateForNumbers, so these parses
                // only run on numeric text.
                ProductCompressionGroup group = _productService.GetProductCompressionGroupById(int.Parse(this.txtGroupId.Text, CultureInfo.InvariantCulture));
                if (group == null || this._productService.GetProduct(int.Parse(this.txtProductId.Text, CultureInfo.InvariantCulture)) == null)
                {
                    this.OnDialogEvent(this, DialogEventResult.Failed, "Please select one of the existing group and product.");
                    return;
                }
                // Default groups refuse manual additions; the product is not queued and a failure
                // message is raised instead.
                if (!group.IsDefault)
                {
                    int productId = int.Parse(this.txtProductId.Text, CultureInfo.InvariantCulture);
                    Product prod = this._productService.GetProduct(productId);

                    // The item value keeps the trimmed id text, which OnSave parses back into the
                    // link's ProductId.
                    lstProducts.Items.Add(new ListItem(prod.Name, this.txtProductId.Text.Trim()));
                    // Locking the group box keeps every queued product tied to the single group id
                    // that OnSave reads from this box for all items.
                    this.txtGroupId.Enabled = false;
                }
                else
                {
                    this.OnDialogEvent(this, DialogEventResult.Failed, "Products Cannot be added to Default Group");
                }
            }

        }


        protected void btnRemove_Click(object sender, EventArgs e)
        {
            if (this.lstProducts.SelectedItem != null)
            {
                lstProducts.Items.Remove(lstProducts.SelectedItem);
            }
            // Runs even when nothing was selected, so the group box unlocks whenever the list ends
            // up empty.
            if (this.lstProducts.Items.Count == 0)
            {
                this.txtGroupId.Enabled = true;
            }
        }
        private bool ValidateForNumbers()
        {
            bool validData = true;

            int groupId = 0;
            int productId = 0;

            // Both boxes must be filled; text such as "12a" fails TryParse and gets the same
            // message as an id with no matching record.
            if (!string.IsNullOrEmpty(this.txtGroupId.Text) && !string.IsNullOrEmpty(this.txtProductId.Text))
            {
                if (!int.TryParse(this.txtGroupId.Text, out groupId) || !int.TryParse(this.txtProductId.Text, out productId))
                {
                    validData = false;
                    base.OnDialogEvent(this, DialogEventResult.Failed, "Please select one of the existing group and product.");
                }
            }
            else
            {
                base.OnDialogEvent(this, DialogEventResult.Failed, "Please select a group and a product to add.");
                validData = false;
            }

            return validData;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // A "pcgid" query value prefills the group id but is not checked here; btnAdd
            // validates it later.
            if (!string.IsNullOrEmpty(Request.QueryString["pcgid"]))
            {
                this.txtGroupId.Text = Request.QueryString["pcgid"];
            }

        }

        public override string Title
        {
            get
            {
                return "Add Product To Compression Group";
            }
        }

        public override void OnSave()
        {
            base.OnSave();

            bool isCollisionException = false;

            if (lstProducts.Items.Count > 0)
            {
                foreach (ListItem itm in lstProducts.Items)
                {
                    ProductCompressionGroupToProduct productToGroup = new ProductCompressionGroupToProduct();
                    // The group id is read from the text box at save time, once per item.
                    productToGroup.ProductCompressionGroupId = int.Parse(this.txtGroupId.Text, CultureInfo.InvariantCulture);
                    productToGroup.ProductId = int.Parse(itm.Value, CultureInfo.InvariantCulture);

                    productToGroup.Enabled = true;

                    try
                    {
                        this._productService.SaveProductCompressionGroupToProduct(productToGroup);
                    }
                    catch (ConstraintException)
                    {
                        // The exception is caught per item, so one duplicate link does not stop
                        // the remaining items from being saved; the flag only changes the final
                        // message.
                        isCollisionException = true;
                    }
                }

                if (isCollisionException)
                {
                    base.OnDialogEvent(this, DialogEventResult.Warning, "Duplicate product to compression group relationships were ignored. Rest of them are added successfully.", true);
                }
                else
                {
                    base.OnDialogEvent(this, DialogEventResult.Saved, "Products were successfully added to the compression group.", true);
                }
            }
            else
            {
                // With an empty list nothing is saved and only a warning is raised.
                base.OnDialogEvent(this, DialogEventResult.Warning, "Please select and add at least one product to the list.");
            }
        }
    }
}
