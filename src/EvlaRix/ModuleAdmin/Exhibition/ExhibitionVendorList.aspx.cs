/*
 * Admin page listing the vendors attached to one exhibition, named by the exid query value, one
 * page of rows at a time. Each load sets the title, rebinds the grid and points the add link at
 * the vendor popup with the same exhibition id. Row binding adds edit and specials links, a
 * confirm script and the vendor's display name. A delete confirmed in the browser puts the row id
 * into a hidden field, which the row command reads back to delete the row and rebind the grid.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Web.UI.WebControls;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;

namespace EvlaRix.ModuleAdmin.Exhibition
{
    public class ExhibitionVendorList : VerticalPlatform.Admin.Web.UI.PageBase
    {
        #region Private Members

        private readonly ExhibitionService
            _exhibitionService = ServiceFactory.CreateService<ExhibitionService>();
        private readonly ProductService
            _productService = ServiceFactory.CreateService<ProductService>();

        /// <summary>
        /// This stays 0 when exid is absent; the list query, the add link and the edit links then
        /// all use 0.
        /// </summary>
        private int _exhibitionId;
        private string _title;
        #endregion

        #region Protected Members

        protected Literal ltlTitle;
        protected HyperLink lnkAddExhibitionVendor;
        protected GridView gvExhibitionVendors;
        protected HiddenField hdnExhibitionVendorId;
        protected Label lblMessage;
        protected Pager pgrExhibitionVendor;
        protected Button btnBack;

        #endregion

        #region Protected Methods

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // OnLoad runs on every request, postbacks included, so the grid is rebound before the
            // row command handler runs.
            if (!string.IsNullOrEmpty(Request.QueryString["exid"]))
            {
                _exhibitionId = int.Parse(Request.QueryString["exid"], CultureInfo.InvariantCulture);
                VerticalPlatform.Core.Data.Entities.Exhibition exhibition = _exhibitionService.GetExhibition(_exhibitionId);
                if (exhibition != null)
                {
                    _title = "Vendors - " + exhibition.Name;
                }
            }

            // The plain title is used when no exid was given or no exhibition matches it.
            if (string.IsNullOrEmpty(_title))
            {
                _title = "Vendors";
            }
            ltlTitle.Text = _title;
            DisplayExhibitionVendorList();
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("exid", _exhibitionId.ToString(CultureInfo.InvariantCulture));
            lnkAddExhibitionVendor.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.ExhibitionVendor, parameters);
        }

        private void DisplayExhibitionVendorList()
        {
            int startRowIndex, endRowIndex;
            // The pager helper supplies the row range of the current page; the service returns
            // that slice along with the total count that drives the pager.
            PagerHelper.GetDataRetrievalRange(out startRowIndex, out endRowIndex);

            VerticalPlatform.Core.Data.Collections.ExhibitionVendorCollection exhibitionVendors =
                _exhibitionService.GetExhibitionVendorsByExhibitionIdPage(_exhibitionId, startRowIndex, endRowIndex);
            pgrExhibitionVendor.NumberOfRecords = exhibitionVendors.TotalCount.Value;

            gvExhibitionVendors.DataSource = exhibitionVendors;
            gvExhibitionVendors.DataBind();

        }

        protected void gvExhibitionVendors_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Header and footer rows are skipped. Each control is looked up by id and set only
            // when the row template contains it.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                VerticalPlatform.Core.Data.Entities.ExhibitionVendor vendor = e.Row.DataItem as VerticalPlatform.Core.Data.Entities.ExhibitionVendor;
                HyperLink lnkEdit = (HyperLink)e.Row.FindControl("lnkEdit");
                if (lnkEdit != null)
                {
                    Dictionary<string, string> parameters = new Dictionary<string, string>();
                    parameters.Add("exid", _exhibitionId.ToString(CultureInfo.InvariantCulture));
                    parameters.Add("exvid", vendor.Id.ToString(CultureInfo.InvariantCulture));
                    lnkEdit.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.ExhibitionVendor, parameters);
                }
                HyperLink lnkSpecials = (HyperLink)e.Row.FindControl("lnkSpecials");
                if (lnkSpecials != null)
                {
                    
                    lnkSpecials.NavigateUrl = Navigation.GetExhibitionVendorSpecialListUrl(vendor.Id);
                }
                LinkButton lbtnDelete = e.Row.FindControl("lbtnDelete") as LinkButton;
                if (lbtnDelete != null)
                {
                    // When the user confirms, the script writes this row's id into the hidden
                    // field before the postback; on cancel it returns false, so no postback
                    // happens.
                    string sScript = "if(confirm('Are you sure?')){" +
                                     "$get('" + hdnExhibitionVendorId.ClientID + "').value = '" +
                                     vendor.Id + "';" +
                                     "}else{" +
                                     "return false;" +
                                     "}";
                    lbtnDelete.Attributes.Add("onclick", sScript); 
                }
                Literal ltrVendorName = e.Row.FindControl("ltrVendorName") as Literal;
                if (ltrVendorName != null)
                {
                    // Each row makes its own vendor lookup, and Encode mode escapes the text. An
                    // internal name is appended in parentheses: name "North" with internal name
                    // "N1" shows as "North (N1)".
                    Vendor vendorObj = _productService.GetVendor(vendor.VendorId);
                    ltrVendorName.Mode = LiteralMode.Encode;
                    if (!string.IsNullOrEmpty(vendorObj.InternalName))
                    {
                        ltrVendorName.Text = vendorObj.Name + " (" + vendorObj.InternalName + ")";
                    }
                    else
                    {
                        ltrVendorName.Text = vendorObj.Name;
                    }
                }
            }
        }

        /// <summary>
        /// The row id comes from the hidden field set by the confirm script; if it is not an
        /// integer, nothing happens. After a delete the grid is rebound so the removed row
        /// disappears, and a DataException shows a red failure message instead.
        /// </summary>
        protected void gvExhibitionVendors_RowCommand(object sender, CommandEventArgs e)
        {
            if (e.CommandName == "DeleteVendor")
            {
                int id = 0;
                if (int.TryParse(hdnExhibitionVendorId.Value, out id))
                {
                    try
                    {
                        _exhibitionService.DeleteExhibitionVendorById(id);
                        DisplayExhibitionVendorList();
                        lblMessage.ForeColor = System.Drawing.Color.Green;
                        lblMessage.Text = "Exhibition vendor deleted successfully.";
                    }
                    catch (DataException)
                    {
                        lblMessage.ForeColor = System.Drawing.Color.Red;
                        lblMessage.Text = "Exhibition vendor deletion failed.";
                    }
                }
            }
        }

        protected void btnBack_Click(object sender, EventArgs e)
        {
            Response.Redirect(Navigation.GetExhibitionListUrl());
        }
        #endregion

        /// <summary>
        /// This and Operation tell the base page that it belongs to the Exhibitions subsystem and
        /// performs a View operation.
        /// </summary>
        protected override AdminSubsystem Subsystem
        {
            get
            {
                return
                        AdminSubsystem.Exhibitions;
            }
        }

        protected override AdminOperation Operation
        {
            get
            {
                return
                        AdminOperation.View;
            }
        }
    }
}
