/*
 * Shows the models attached to a product in a paged admin grid and lets the user delete them,
 * reorder them and open popups that edit their details, specifications, lead forms, click-through
 * URLs and actions. Every handler reads and changes the same list in
 * ProductTabInformationModel.ModelInformationList. The current page is kept in session so it
 * survives postbacks. OnInit reads the product id, sets the add-model link and binds the grid. Row
 * binding then builds per-row popup links that carry the product id and the row's index in the
 * list.
 */
namespace EvlaRix.ModuleAdmin.Product
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Web.UI.WebControls;

    using VerticalPlatform.Admin.Web.UI;
    using VerticalPlatform.Core.Data;
    using VerticalPlatform.Core.Data.CompositeEntities;
    using VerticalPlatform.Core.Data.Collections;
    using VerticalPlatform.Core.Data.Entities;
    using VerticalPlatform.Core.Services;

    public class ModelDetail : ControlBase
    {
        protected HyperLink lnkAddModel;

        protected System.Web.UI.HtmlControls.HtmlGenericControl divModel;

        protected GridView gvModels;

        private int _productId;

        private ProductService _productService = ServiceFactory.CreateService<ProductService>();

        /// <summary>
        /// The list is reordered and edited in place, so after each bind its order matches the
        /// grid's row positions across all pages.
        /// </summary>
        private ModelInformationCollection ModelInformationList
        {
            get 
            {
                return ProductTabInformationModel.ModelInformationList;
            }
        }

        /// <summary>
        /// Returns 0 when nothing has been stored yet; otherwise it returns the page last chosen in
        /// this session.
        /// </summary>
        private int PageIndex
        {
            get
            {
                if (Session["PageIndex"] == null)
                {
                    return 0;
                }

                return Convert.ToInt32(Session["PageIndex"], CultureInfo.InvariantCulture);
            }

            set 
            { 
                Session["PageIndex"] = value;
            }
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // A missing prid leaves _productId at 0, while a non-numeric value makes
            // Convert.ToInt32 throw; a prid of 0 falls back to the product held in the tab model,
            // when there is one.
            if (!string.IsNullOrEmpty(Request.QueryString["prid"]))
            {
                this._productId = Convert.ToInt32(Request.QueryString["prid"], CultureInfo.InvariantCulture);

                if (this._productId == 0 && ProductTabInformationModel.Product != null)
                {
                    this._productId = ProductTabInformationModel.Product.Id;
                }
            }

            // Passing null leaves out colIndx, so the popup opens without pointing at an existing
            // list entry.
            this.SetAddModelToProductPopupUrl(this.lnkAddModel, this._productId, null);

            // Binding runs on every request, postbacks included, so the rows are rebuilt from the
            // shared list before the grid's events are handled.
            this.BindModelInformationToGrid();
        }

        protected void gvModels_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                int modelId = 0; 
                int rowindex = 0;
                // DataItemIndex counts across the whole data source, not just the page. For
                // example, with a page size of 10, the second row on the second page gets 11,
                // which indexes the full list directly.
                rowindex = e.Row.DataItemIndex;
                modelId = this.ModelInformationList[rowindex].Model.Id;

                HyperLink hypEdit = (HyperLink)e.Row.FindControl("lnkEdit");

                if (hypEdit != null)
                {
                    // The edit popup gets colIndx set to the list index, so it can address this
                    // entry in the shared collection.
                    this.SetAddModelToProductPopupUrl(hypEdit, this._productId, rowindex);
                }

                HyperLink lnkLeadForm = e.Row.FindControl("lnkLeadForm") as HyperLink;

                // A model id of 0 disables the lead-form link with a tooltip; any other id points
                // it at the lead-type page for this model.
                if (modelId == 0)
                {
                    lnkLeadForm.Enabled = false;
                    lnkLeadForm.ToolTip = "Model is not added to the product.";
                }
                else
                {
                    if (lnkLeadForm != null)
                    {
                        lnkLeadForm.NavigateUrl = Navigation.GetLeadTypePageUrl(ContentType.Model, modelId);
                    }
                }

                HyperLink lnkUrl = e.Row.FindControl("lnkClickThrough") as HyperLink;
                // The product-level flag is queried once per data row and controls both the
                // click-through link and the action-list link.
                bool AllActionsDisabled = this._productService.IsAllActionsDisableProduct(this._productId);
                // An id of 0 is checked before the disabled-actions flag, so its tooltip wins when
                // both apply.
                if (modelId == 0)
                {
                    lnkUrl.Enabled = false;
                    lnkUrl.ToolTip = "Model is not added to the product.";
                }
                else if (AllActionsDisabled)
                {
                    lnkUrl.Enabled = false;
                    lnkUrl.ToolTip = "Disable All Actions is true.";
                }
                else
                {
                    lnkUrl.ToolTip = "Add/Edit Click Through Url";
                    // The click-through popup addresses the model by content type and model id,
                    // not by list index.
                    Dictionary<string, string> param = new Dictionary<string, string>();
                    param.Add("ctid", ((int)ContentType.Model).ToString(CultureInfo.InvariantCulture));
                    param.Add("cid", modelId.ToString(CultureInfo.InvariantCulture));
                    lnkUrl.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.Clickthrough, param);
                }

                // This uses the same order of checks as the click-through link: id of 0, then
                // disabled actions, then the active link.
                HyperLink lnkAction = e.Row.FindControl("lnkActionList") as HyperLink;
                if (modelId == 0)
                {
                    lnkAction.Enabled = false;
                    lnkAction.ToolTip = "Model is not added to the product.";
                }
                else if (AllActionsDisabled)
                {
                    lnkAction.Enabled = false;
                    lnkAction.ToolTip = "Disable All Actions is true.";
                }
                else if (lnkAction != null)
                {
                    lnkAction.ToolTip = "Set Actions at Model Level";
                    this.SetActionListPopupUrl(lnkAction, modelId);
                }

                //Code to Add ModelSpecification to model start
                HyperLink lnkModelSpecification = (HyperLink)e.Row.FindControl("lnkModelSpecification");

                // The specification link is set only when the edit link exists, and it reuses the
                // same list index as colIndx.
                if (hypEdit != null)
                {
                    this.SetAddSpecificationToModelPopupUrl(lnkModelSpecification, this._productId, rowindex);
                }
                ////Code to Add ModelSpecification to model end
            }
        }

        /// <summary>
        /// Applies the paging settings, restores the page index from session, and sorts the shared
        /// list before binding.
        /// </summary>
        private void BindModelInformationToGrid()
        {
            // Specify that the GridView control should handle paging.
            this.gvModels.AllowPaging = true;

            // Next, specify the GridView's other paging-related properties.
            this.gvModels.PagerSettings.Mode = PagerButtons.NextPreviousFirstLast;

            this.gvModels.PageSize = Configuration.GetDefaultPageSize();
            this.gvModels.PageIndex = this.PageIndex;

            // The list is sorted into a temporary collection and copied back, so the shared list
            // object itself ends up in DisplayOrder order. Because OrderBy is stable, entries with
            // equal DisplayOrder keep their relative order.
            ModelInformationCollection sortedList = new ModelInformationCollection();
            sortedList.AddRange(this.ModelInformationList.OrderBy(x => x.Model.DisplayOrder));
            this.ModelInformationList.Clear();
            this.ModelInformationList.AddRange(sortedList);

            this.gvModels.DataSource = this.ModelInformationList;
            this.gvModels.DataBind();
        }

        /// <summary>
        /// Builds the add/edit model popup URL from prid, plus colIndx when an index is given.
        /// </summary>
        private void SetAddModelToProductPopupUrl(HyperLink lnkModule, int productId, int? collectionIndex)
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("prid", productId.ToString(CultureInfo.InvariantCulture));

            if (collectionIndex.HasValue)
            {
                param.Add("colIndx", collectionIndex.ToString());
            }

            lnkModule.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AddModelToProduct, param);
        }

        /// <summary>
        /// Builds the specification popup URL, passing prid and, when an index is given, colIndx.
        /// </summary>
        private void SetAddSpecificationToModelPopupUrl(HyperLink lnkModelSpecification, int productId, int? collectionIndex)
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("prid", productId.ToString(CultureInfo.InvariantCulture));

            if (collectionIndex.HasValue)
            {
                param.Add("colIndx", collectionIndex.ToString());
            }

            lnkModelSpecification.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.ModelSpecification, param);
        }

        protected void gvModels_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            // RowIndex counts only within the current page, so it is turned into a list index. For
            // example, page index 1, page size 10 and row 3 give entry 13.
            int recordInedx = this.gvModels.PageIndex * this.gvModels.PageSize + e.RowIndex;
                
            ModelInformation modelInformation = this.ModelInformationList[recordInedx];

            this.ModelInformationList.Remove(modelInformation);
            // Rebinding after the removal re-sorts the list and refreshes the grid without the
            // deleted entry.
            this.BindModelInformationToGrid();
        }

        /// <summary>
        /// Points the action-list popup at the model by content type and model id.
        /// </summary>
        private void SetActionListPopupUrl(HyperLink lnkActionList, int modelId)
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("ctid", ((int)ContentType.Model).ToString(CultureInfo.InvariantCulture));
            param.Add("cid", modelId.ToString(CultureInfo.InvariantCulture));

            lnkActionList.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.ActionList, param);
        }

        protected void gvModels_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            // Both the grid and the session value are updated, so the bind in the next request's
            // OnInit opens on the new page.
            this.gvModels.PageIndex = e.NewPageIndex;
            this.PageIndex = e.NewPageIndex;
        }

        protected void gvModels_PageIndexChanged(object sender, EventArgs e)
        {
            // Rebinds so the grid shows the rows of the newly selected page.
            this.BindModelInformationToGrid();
        }
       
        protected void gvModels_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            //// when Go up is clicked
            if (e.CommandName == "MoveUpButton")
            {
                // The command argument is used as an index into the whole list, not the page.
                int recordNumber = int.Parse(e.CommandArgument.ToString(), CultureInfo.InvariantCulture);

                // recordNumber for swapping is recordNumber - 1
                int nextRecordIndex = recordNumber - 1;

                // checking if nextRecordIndex is -1 then dont sawp as it will go out of range for the collection.
                // ex if recordNumber = 0 then dont swap.
                if (nextRecordIndex >= 0)
                {
                     // Only the DisplayOrder values are swapped. For example, entries 1 and 2 with
                     // orders 5 and 7 become 7 and 5, and the sort inside the rebind then makes
                     // them trade places.
                     int tempDispOrder = this.ModelInformationList[nextRecordIndex].Model.DisplayOrder;
                     int selectedDispOrder = this.ModelInformationList[recordNumber].Model.DisplayOrder;
                     this.ModelInformationList[recordNumber].Model.DisplayOrder = tempDispOrder;
                     this.ModelInformationList[nextRecordIndex].Model.DisplayOrder = selectedDispOrder;
                     this.BindModelInformationToGrid();
                }
            }
            else if (e.CommandName == "MoveDownButton")
            {
                int recordNumber = int.Parse(e.CommandArgument.ToString(), CultureInfo.InvariantCulture);

                // recordNumber for swapping is recordNumber + 1
                int nextRecordIndex = recordNumber + 1;

                // checking if nextRecordIndex is count then dont  sawp as it will go out of range for the collection.
                // ex if recordNumber = 2 then nextRecordIndex = 3 and count is also 3 hence so dont swap.
                if (nextRecordIndex < this.ModelInformationList.Count)
                {
                     // Uses the same DisplayOrder swap as moving up, this time with the entry
                     // below; the sort during rebind then moves the selected entry down one
                     // position.
                     int tempDispOrder = this.ModelInformationList[nextRecordIndex].Model.DisplayOrder;
                     int selectedDispOrder = this.ModelInformationList[recordNumber].Model.DisplayOrder;
                     this.ModelInformationList[recordNumber].Model.DisplayOrder = tempDispOrder;
                     this.ModelInformationList[nextRecordIndex].Model.DisplayOrder = selectedDispOrder;
                     this.BindModelInformationToGrid();
                }
            }
        }
    }
}
