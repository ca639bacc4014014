/*
 * Lets an admin attach a specification to a parent product from a dialog. On every load it builds
 * a comma-separated list of the ids of the products linked to the parent. On first load it fills
 * the type list from the service, and choosing a type fills the value list. OnSave builds a
 * Specification from either the picked or the typed value and appends it to the shared tab model's
 * collection, not to storage.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;

namespace EvlaRix.ModuleAdmin.Product
{
    public partial class AddEditParentProductSpecifications : DialogBase
    {
        private ProductService _productService = ServiceFactory.CreateService<ProductService>();
        /// <summary>
        /// Comma-separated ids of the linked products. It is rebuilt in OnLoad on every request,
        /// since a field does not survive postbacks, and both service lookups use it.
        /// </summary>
        private string _productIds = string.Empty;
       

        /// <summary>
        /// Specifications already on the parent, held by the shared tab model; OnSave appends to
        /// this same collection, so the parent tab sees the new entry.
        /// </summary>
        private SpecificationInformationCollection CurrentSpecificationInformation
        {
            get { return ProductTabInformationModel.CurrentSpecificationInformation; }
        }

        private ProductToProductInformationCollection CurrentSKUInformation
        {
            get { return ProductTabInformationModel.ProductToProductList; }
        }

        private void PopulateSpecificationTypes()
        {
            // Sends the ids of the types already on the parent, together with the product ids, to
            // the service, which picks the types to offer.
            string specTypeIds = StringHelper.GetCommaSeparatedString(CurrentSpecificationInformation, s => s.SpecificationType.Id);
            SpecificationTypeCollection specTypes = _productService.GetSpecificationTypes(_productIds, specTypeIds);
            this.ddlSpecificationType.DataSource = specTypes;
            this.ddlSpecificationType.DataValueField = "Id";
            this.ddlSpecificationType.DataTextField = "SpecType";
            this.ddlSpecificationType.DataBind();
        }



        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            _productIds = StringHelper.GetCommaSeparatedString(CurrentSKUInformation, p => p.Product.Id);
            // Types are bound only on first load, so the posted selection is kept on postback.
            if (!IsPostBack)
            {
                PopulateSpecificationTypes();
            }
        }

        public override string Title
        {
            get { return "Add Parent Product Specifications."; }
        }

        protected void ddlSpecificationType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A value of -1 means no type is chosen; in that case the value list is left as it
            // was.
            if (ddlSpecificationType.SelectedValue != "-1")
            {
                int typeId = int.Parse(ddlSpecificationType.SelectedValue, System.Globalization.CultureInfo.InvariantCulture);
                SpecificationCollection specValues = _productService.GetSpecifications(_productIds, typeId);
                this.ddlSpecification.DataSource = specValues;
                this.ddlSpecification.DataTextField = "SpecificationValue";
                this.ddlSpecification.DataValueField = "Id";
                this.ddlSpecification.DataBind();
            }
        }

        public override void OnSave()
        {
            // Goes on only when a type is chosen and either the box is ticked with non-empty text
            // or a value is selected; otherwise nothing is added, but base.OnSave still runs.
            if (ddlSpecificationType.SelectedValue != "-1" && ((chkNewSpecification.Checked && !string.IsNullOrEmpty(txtSpecification.Text)) || ddlSpecification.SelectedItem != null))
            {
                SpecificationInformation specificationInfo = new SpecificationInformation();
                int typeId = int.Parse(ddlSpecificationType.SelectedValue, System.Globalization.CultureInfo.InvariantCulture);
                specificationInfo.SpecificationType = _productService.GetSpecificationType(typeId);
                Specification specification = new Specification();
                // The specification belongs to the parent product, not to the linked products the
                // values were looked up from.
                specification.ContentId = ProductTabInformationModel.Product.Id;
                specification.ContentType = ContentType.Product;
                specification.DisplayOptions = 7;
                specification.SpecificationTypeId = typeId;
                specification.Enabled = true;
                // A ticked box with text wins over the list, so a typed value replaces any
                // selected one; typed text is trimmed, while list text is used as is.
                if (chkNewSpecification.Checked && !string.IsNullOrEmpty(txtSpecification.Text))
                {
                    specification.SpecificationValue = txtSpecification.Text.Trim();
                }
                else
                {
                    specification.SpecificationValue = ddlSpecification.SelectedItem.Text;
                }
                specificationInfo.Specification = specification;

                CurrentSpecificationInformation.Add(specificationInfo);
                OnDialogEvent(this, DialogEventResult.Saved, "Specification added to parent product successfully.", true);
            }

            base.OnSave();
        }
    }
}
