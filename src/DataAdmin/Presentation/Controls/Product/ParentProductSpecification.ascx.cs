/*
 * Lists a parent product's specifications in a grid, using two collections held on
 * ProductTabInformationModel: the specification list and the linked SKU list. On load, if the
 * specification list is empty and a view-state flag has not yet been set, the list is filled with
 * the specification information the product service returns for the linked SKUs. The grid is then
 * rebound on every load. Row binding fills each row's text, checkboxes, edit link and remove
 * argument. Removing a row deletes stored specifications through the service, drops the entry from
 * the list, marks child product search content as modified and rebinds.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;

namespace EvlaRix.ModuleAdmin.Product
{
    public partial class ParentProductSpecification : ControlBase
    {
        /// <summary>
        /// One service instance per control instance, shared by population and removal.
        /// </summary>
        private readonly ProductService _productService = ServiceFactory.CreateService<ProductService>();
        
        /// <summary>
        /// Shorthand for the model's list; adding or removing through it changes the model's
        /// collection.
        /// </summary>
        private SpecificationInformationCollection CurrentSpecificationInformation
        {
            get { return ProductTabInformationModel.CurrentSpecificationInformation; }
        }

        private ProductToProductInformationCollection CurrentSKUInformation
        {
            get { return ProductTabInformationModel.ProductToProductList; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The flag is set right after this check on every load, so population runs at most
            // once per view state. For example, if the user later removes every specification, the
            // next postback does not refill the list.
            if (ViewState["CommonSpecificationsPopulated"] == null && CurrentSpecificationInformation.Count == 0)
            {
                PopulateSpecificationsFromCommonSKUSpecifications();                    
            }
            ViewState["CommonSpecificationsPopulated"] = true;
            // Binding on every load, postbacks included, keeps the grid in step with the model
            // list.
            gvProductRelatedSpecification.DataSource = CurrentSpecificationInformation;
            gvProductRelatedSpecification.DataBind();
            lnkAddSKUSpecification.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AddParentProductSpecification, null);
        }

        private void PopulateSpecificationsFromCommonSKUSpecifications()
        {
            // Builds a comma-separated string of the linked SKUs' product ids. The SKU count is
            // passed alongside it.
            var skuList = CurrentSKUInformation.GetCommaSeparatedString(p => p.Product.Id);
            var specificationInformationList = _productService.GetCommonSpecificationInformation(skuList, CurrentSKUInformation.Count);
            foreach (var spec in specificationInformationList)
            {
                CurrentSpecificationInformation.Add(spec);
            }
        }

        protected void gvProductRelatedSpecification_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            if (e.CommandName == "RemoveSpecification")
            {
                // The argument is the specification id that RowDataBound placed on the remove
                // button.
                var specificationId = Convert.ToInt32(e.CommandArgument, CultureInfo.InvariantCulture);
                // The service delete runs only for positive ids. The in-memory entry is removed
                // whatever the id.
                if (specificationId > 0)
                {
                    _productService.DeleteSpecification(specificationId);
                }
                // Finds the list entry by matching its specification id to the same command
                // argument.
                var specificationInformation = CurrentSpecificationInformation.FirstOrDefault(s => s.Specification.Id == Convert.ToInt32(e.CommandArgument, CultureInfo.InvariantCulture) );
                CurrentSpecificationInformation.Remove(specificationInformation);
                // Records that the specification set has changed, for whatever code reads this
                // model flag.
                ProductTabInformationModel.ChildProductSearchContentModified = true;

                gvProductRelatedSpecification.DataSource = CurrentSpecificationInformation;
                gvProductRelatedSpecification.DataBind();
            }
        }

        protected void gvProductRelatedSpecification_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                var specificationInformation = (SpecificationInformation) e.Row.DataItem;

                if (specificationInformation != null)
                {
                    // If the type is missing, the type id and name literals keep their markup
                    // defaults.
                    if (specificationInformation.SpecificationType != null)
                    {
                        var ltlSpecificationTypeId = e.Row.FindControl("ltlSpecificationTypeId") as Literal;
                        ltlSpecificationTypeId.Text = specificationInformation.SpecificationType.Id.ToString(CultureInfo.InvariantCulture);
                        var ltlSpecificationType = e.Row.FindControl("ltlSpecificationType") as Literal;
                        ltlSpecificationType.Text = specificationInformation.SpecificationType.SpecType;
                    }

                    if (specificationInformation.Specification != null)
                    {
                        var ltlSpecification = e.Row.FindControl("ltlSpecification") as Literal;
                        ltlSpecification.Text = specificationInformation.Specification.SpecificationValue;
                        var cbEnabled = e.Row.FindControl("chkEnabled") as CheckBox;
                        cbEnabled.Checked = specificationInformation.Specification.Enabled;
                        var chkShowInProductDetail = e.Row.FindControl("chkShowInProductDetail") as CheckBox;
                        LoadSpecificationDisplayOptions(specificationInformation.Specification.DisplayOptions, chkShowInProductDetail);
                        var lbtnEditSpecification = e.Row.FindControl("lbtnEditSpecification") as HyperLink;
                        SetAddSpecificationToProductPopupUrl(lbtnEditSpecification, specificationInformation.Specification.Id);
                        var lbtnRemoveSpecification = e.Row.FindControl("lbtnRemoveSpecification") as LinkButton;
                        // Carries the id back to RowCommand when the remove button is clicked.
                        lbtnRemoveSpecification.CommandArgument = specificationInformation.Specification.Id.ToString(CultureInfo.InvariantCulture);
                    }
                }
            }
        }
        
        private void LoadSpecificationDisplayOptions(int displayOption, CheckBox optionCheckbox)
        {
            // Bitmask test: the checkbox is checked only when the ShowInProductDetail bit is set.
            // It is never unchecked here, so a row without the bit keeps the checkbox's markup
            // default.
            if ((displayOption & (int)SpecificationDisplayOption.ShowInProductDetail) == (int)SpecificationDisplayOption.ShowInProductDetail)
            {
                optionCheckbox.Checked = true;
            }
        }

        private void SetAddSpecificationToProductPopupUrl(HyperLink lnkSpecification, int specificationId)
        {
            // The popup receives the specification id under the "specid" query key.
            var queryString = new Dictionary<string, string> { { "specid", specificationId.ToString(CultureInfo.InvariantCulture) } };
            lnkSpecification.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.ProductSpecification, queryString);
        }
    }
}
