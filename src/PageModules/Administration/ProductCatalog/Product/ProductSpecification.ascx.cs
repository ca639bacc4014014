/*
 * Shows the product's specifications whose specification type isn't covered by any of the
 * product's categories, and lets an admin add or edit one through a popup or remove one. On init
 * the grid is built by filtering the shared
 * ProductTabInformationModel.CurrentSpecificationInformation collection against the specifications
 * the product service returns for the product's categories. Each bound row then gets its values,
 * an edit popup link and a remove command argument. Removing deletes the saved specification
 * through the service, drops it from the shared collection, flags the model as modified and
 * rebinds the grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI.WebControls;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Services;

namespace EvlaRix.ModuleAdmin.Product
{
    public partial class ProductSpecification : VerticalPlatform.Admin.Web.UI.ControlBase
    {
        private ProductService _productService = ServiceFactory.CreateService<ProductService>();

        /// <summary>
        /// The grid is bound in OnInit, so its rows exist again before postback events such as
        /// RowCommand are raised. The add link is built with specification id 0, while each row's
        /// edit link carries its saved id.
        /// </summary>
        protected override void OnInit(System.EventArgs e)
        {
            base.OnInit(e);
            LoadSpecifications();
            SetAddSpecificationToProductPopupUrl(lnkAddSpecification, 0);
        }

        /// <summary>
        /// Both the grid filter and the remove command read and change the collection this model
        /// property returns.
        /// </summary>
        private SpecificationInformationCollection CurrentSpecificationInformation
        {
            get { return ProductTabInformationModel.CurrentSpecificationInformation; }
        }

        private void LoadSpecifications()
        {
            // With no prid value in the query string this stays empty, so the service is asked
            // with an empty category array.
            var categoryIds = new List<int>();

            // enumerate over ProductCategoryInformationList to generate categoryIds array
            if (!String.IsNullOrEmpty(Request.QueryString["prid"]))
            {
                var productCategoryInformationList = ProductTabInformationModel.ProductCategoryInformationList;
                if (productCategoryInformationList != null)
                {
                    foreach (var categoryInformation in productCategoryInformationList)
                    {
                        categoryIds.Add(categoryInformation.Category.Id);
                    }
                }
            }
            // Each product specification is kept only when no category specification shares its
            // SpecificationType id. For example, if the categories give types 3 and 7 and the
            // product holds types 3 and 9, only the type 9 entry is listed.
            var relatedSpecifications = _productService.GetSpecificationInformation(categoryIds.ToArray());
            var productRelatedSpecifications = new SpecificationInformationCollection();

            bool specificationExist = false;

            foreach (var productRelatedSpecification in CurrentSpecificationInformation)
            {
                // Reset for each product specification, because the inner loop only ever sets it
                // to true.
                specificationExist = false;

                foreach (var specificationInformation in relatedSpecifications)
                {
                    if (productRelatedSpecification.SpecificationType.Id == specificationInformation.SpecificationType.Id)
                    {
                        specificationExist = true;
                        break;
                    }
                }

                if (!specificationExist)
                {
                    productRelatedSpecifications.Add(productRelatedSpecification);
                }
            }

            gvProductRelatedSpecification.DataSource = productRelatedSpecifications;
            gvProductRelatedSpecification.DataBind();
        }

        protected void gvProductRelatedSpecification_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Header, footer and pager rows carry no data item and are skipped.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                SpecificationInformation specificationInformation = (SpecificationInformation)e.Row.DataItem;

                if (specificationInformation != null)
                {
                    if (specificationInformation.SpecificationType != null)
                    {
                        Literal literalSpecificationTypeId = e.Row.FindControl("ltlSpecificationTypeId") as Literal;
                        literalSpecificationTypeId.Text = specificationInformation.SpecificationType.Id.ToString(System.Globalization.CultureInfo.InvariantCulture);

                        Literal literalSpecificationType = e.Row.FindControl("ltlSpecificationType") as Literal;
                        literalSpecificationType.Text = specificationInformation.SpecificationType.SpecType;
                    }

                    if (specificationInformation.Specification != null)
                    {
                        Literal literalSpecification = e.Row.FindControl("ltlSpecification") as Literal;
                        literalSpecification.Text = specificationInformation.Specification.SpecificationValue;

                        CheckBox chkEnabled = e.Row.FindControl("chkEnabled") as CheckBox;
                        chkEnabled.Checked = specificationInformation.Specification.Enabled;

                        CheckBox chkShowInProductDetail = e.Row.FindControl("chkShowInProductDetail") as CheckBox;
                        // The checkbox is only ever set here, never cleared, so an unset flag
                        // leaves it in the state it already has.
                        LoadSpecificationDisplayOptions(specificationInformation.Specification.DisplayOptions, chkShowInProductDetail);

                        HyperLink lbtnEditSpecification = e.Row.FindControl("lbtnEditSpecification") as HyperLink;
                        SetAddSpecificationToProductPopupUrl(lbtnEditSpecification, specificationInformation.Specification.Id);

                        LinkButton lbtnRemoveSpecification = e.Row.FindControl("lbtnRemoveSpecification") as LinkButton;
                        // The specification id is written with the invariant culture so that
                        // RowCommand can parse it back the same way.
                        lbtnRemoveSpecification.CommandArgument = specificationInformation.Specification.Id.ToString(System.Globalization.CultureInfo.InvariantCulture);

                        Literal literalSortOrder = e.Row.FindControl("sortOrderLiteral") as Literal;
                        literalSortOrder.Text = specificationInformation.Specification.SortOrder.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    }
                }
            }
        }

        protected void gvProductRelatedSpecification_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            if (e.CommandName == "RemoveSpecification")
            {
                // The argument is the id that RowDataBound stored in the remove button.
                var specificationId = Convert.ToInt32(e.CommandArgument, System.Globalization.CultureInfo.InvariantCulture);

                // An id of zero or less skips the service delete, but the entry is still removed
                // from the in-memory collection below.
                if (specificationId > 0)
                {
                    _productService.DeleteSpecification(specificationId);
                }

                var specificationToRemove = CurrentSpecificationInformation.FirstOrDefault(s => s.Specification.Id == Convert.ToInt32(e.CommandArgument, System.Globalization.CultureInfo.InvariantCulture));
                CurrentSpecificationInformation.Remove(specificationToRemove);
                // Marks the shared model as changed after any removal.
                ProductTabInformationModel.ChildProductSearchContentModified = true;
                // Rebinds the grid so the removed row disappears in the same postback.
                LoadSpecifications();
            }
        }

        /// <summary>
        /// Tests the flag bit by bit: 5 (4 + 1) and 12 (8 + 4) check the box, while 3 does not.
        /// </summary>
        private void LoadSpecificationDisplayOptions(int displayOption, CheckBox optionCheckbox)
        {
            // Checking whether the product detail flag (4) is set for specification's Display Options
            if ((displayOption & 4) == 4)
            {
                optionCheckbox.Checked = true;
            }
        }

        private void SetAddSpecificationToProductPopupUrl(HyperLink lnkSpecification, int specificationId)
        {
            var args = new Dictionary<string, string>();
            // The id goes into the popup arguments under the key specid, for example "42" for
            // specification 42 or "0" for the add link.
            args.Add("specid", specificationId.ToString(System.Globalization.CultureInfo.InvariantCulture));

            lnkSpecification.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.ProductSpecification, args);
        }
    }
}
