/*
 * Lists the specials of one exhibition vendor, named by the "exvid" query value, one page at a
 * time, and lets an admin add, edit or delete them. On every request OnLoad calls
 * LoadExhibitionVendorSpecials, which sets the title, binds the grid to the page chosen by "pi",
 * gives the pager the total count and builds the add link. Each grid row gets an edit popup link
 * and a delete button. The delete button's client-side confirm puts the row id into a hidden
 * field, and the row command handler reads that field, deletes the special and rebinds. The back
 * button goes to the vendor list of the vendor's exhibition.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;

namespace EvlaRix.ModuleAdmin.Exhibition
{
    public partial class ExhibitionVendorSpecialList : PageBase
    {
        private ExhibitionService _exhibitionService = ServiceFactory.CreateService<ExhibitionService>();
        private ProductService _productService = ServiceFactory.CreateService<ProductService>();

        protected override AdminSubsystem Subsystem
        {
            get { return AdminSubsystem.ModuleExhibitionExhibitions; }
        }

        protected override AdminOperation Operation
        {
            get { return AdminOperation.List; }
        }

        /// <summary>
        /// Parsed again from "exvid" on each read. A missing or empty value gives 0, which makes
        /// LoadExhibitionVendorSpecials do nothing, and a non-numeric value makes int.Parse throw
        /// FormatException.
        /// </summary>
        private int ExhibitionVendorId
        {
            get
            {
                string qsExhibitionVendorId = Request.QueryString["exvid"];
                if (!string.IsNullOrEmpty(qsExhibitionVendorId))
                {
                    return int.Parse(qsExhibitionVendorId, CultureInfo.InvariantCulture);
                }
                else
                {
                    return 0;
                }
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // This also runs on postbacks, before control events such as the delete command, so
            // the grid is rebound first and then rebound once more after a delete.
            LoadExhibitionVendorSpecials();
        }

        private void LoadExhibitionVendorSpecials()
        {
            // With no usable id, this code sets no title, grid, pager or add link.
            if (ExhibitionVendorId > 0)
            {
                string title = "Specials";

                VerticalPlatform.Core.Data.Entities.ExhibitionVendor exhibitionVendor = _exhibitionService.GetExhibitionVendorById(ExhibitionVendorId);

                Vendor vendor = _productService.GetVendor(exhibitionVendor.VendorId);
                if (vendor != null)
                {
                    title += " - " + vendor.Name;
                }

                ltlTitle.Text = title;

                // The page number is 1-based and read from the same "pi" key that Pager reads and
                // writes into its links, so clicking a pager link reloads this page at that page.
                int pageIndex = 1;

                if (!string.IsNullOrEmpty(Request.QueryString["pi"]))
                {
                    pageIndex = int.Parse(Request.QueryString["pi"], CultureInfo.InvariantCulture);
                }

                // This uses the same configured size as Pager, so the pager's page count matches
                // the rows the grid is given.
                int pageSize = Configuration.GetPagerSize();

                ExhibitionVendorSpecialCollection specialCollection =
                    _exhibitionService.GetExhibitionVendorSpecialsByExhibitionVendorIdPageIndexPageSizeList(
                        ExhibitionVendorId, pageIndex, pageSize);

                gvSpecials.DataSource = specialCollection;
                gvSpecials.DataBind();

                lnkAddSpecial.NavigateUrl =
                    Navigation.GetExhibitionVendorSpecialManagementUrl(null, ExhibitionVendorId);

                // This is the total across all pages, not just this page's rows. Pager divides it
                // by the page size, so 23 records with size 10 give 3 pages.
                pagerVendors.NumberOfRecords = specialCollection.TotalCount.Value;

                Dictionary<string, string> queryParameters =
                    new Dictionary<string, string>();

                queryParameters.Add("exvid", ExhibitionVendorId.ToString(CultureInfo.InvariantCulture));

                // This replaces the URL assigned above, so the add link opens the special popup
                // with only "exvid". The edit links built per row also pass "exvsid".
                lnkAddSpecial.NavigateUrl = Navigation.GetPopupNavigationUrl(
                    PopupControl.ExhibitionVendorSpecial, queryParameters);
            }
        }

        protected void gvSpecials_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // The row's data item must expose an integer Id property, because the value is
                // cast straight to int.
                int id = (int)DataBinder.Eval(e.Row.DataItem, "Id");

                HyperLink lnkEdit = (HyperLink)e.Row.FindControl("lnkEdit");
                if (lnkEdit != null)
                {
                    Dictionary<string, string> queryParameters =
                        new Dictionary<string, string>();

                    queryParameters.Add("exvsid", id.ToString(CultureInfo.InvariantCulture));
                    queryParameters.Add("exvid", ExhibitionVendorId.ToString(CultureInfo.InvariantCulture));

                    lnkEdit.NavigateUrl = Navigation.GetPopupNavigationUrl(
                        PopupControl.ExhibitionVendorSpecial, queryParameters);
                }

                LinkButton lbtnDelete = e.Row.FindControl("lbtnDelete") as LinkButton;
                if (lbtnDelete != null)
                {
                    // On confirmation, the script writes the row id into the hidden field before
                    // the postback, so row 42 sets the field to '42'. Returning false on cancel
                    // stops the postback.
                    string confirmOnclientClick = "if(confirm('Are you sure?'))" +
                        "{$get('" + hdnExhibitionVendorSpecialId.ClientID + "').value = '"
                        + id.ToString() + "';}else{return false;}";

                    lbtnDelete.Attributes.Add("onclick", confirmOnclientClick);
                }
            }
        }

        protected void gvSpecials_RowCommand(object sender, CommandEventArgs e)
        {
            if (e.CommandName == "DeleteSpecial")
            {
                int exhibitionVendorSpecialId = 0;

                // Only the hidden field says which row to delete. If it is empty or not numeric,
                // nothing is deleted and no message is shown.
                if (int.TryParse(hdnExhibitionVendorSpecialId.Value, out exhibitionVendorSpecialId))
                {
                    try
                    {
                        _exhibitionService.DeleteExhibitionVendorSpecialById(exhibitionVendorSpecialId);

                        // Rebinding after the delete makes the grid and pager total reflect the
                        // removed row.
                        LoadExhibitionVendorSpecials();

                        lblMessage.ForeColor = System.Drawing.Color.Green;
                        lblMessage.Text = "Exhibition vendor special deletion successful.";
                    }
                    catch (DataException)
                    {
                        // Only DataException is turned into this red message; any other exception
                        // propagates.
                        lblMessage.ForeColor = System.Drawing.Color.Red;
                        lblMessage.Text = "Exhibition vendor special deletion failed.";
                    }
                }
            }
        }

        protected void btnBack_Click(object sender, EventArgs e)
        {
            // The vendor is fetched again here only to get its exhibition id for the redirect.
            VerticalPlatform.Core.Data.Entities.ExhibitionVendor exhibitionVendor = _exhibitionService.GetExhibitionVendorById(ExhibitionVendorId);
            Response.Redirect(Navigation.GetExhibitionVendorListPageUrl(exhibitionVendor.ExhibitionId));
        }
    }
}
