/*
 * Admin page that lists a site's exhibitions one page at a time and links each row to its edit
 * popup, category list and vendor list. OnLoad clears the message label, sets the add link and
 * binds the grid for the current SiteId on every request. Row binding stores each exhibition's id
 * in its delete button's CommandArgument. RowCommand reads that id back on postback, deletes the
 * exhibition and rebinds the grid.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Web.UI.WebControls;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;

namespace EvlaRix.ModuleAdmin.Exhibition
{
    public class ExhibitionList : VerticalPlatform.Admin.Web.UI.PageBase
    {
        #region Private Members

        private readonly ExhibitionService _exhibitionService = ServiceFactory.CreateService<ExhibitionService>();

        #endregion

        #region Protected Members

        protected HyperLink lnkAdd;
        protected GridView gvExhibition;
        protected Label lblMessage;
        protected Pager pgrExhibition;

        #endregion

        #region Protected Methods

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Cleared on every request so that text from an earlier response does not remain.
            lblMessage.Text = string.Empty;
            // No parameters are passed, so the management popup opens without an exid, for a new
            // exhibition.
            lnkAdd.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.ExhibitionManagement, null);
            // On a postback this binds the grid before any RowCommand handler runs.
            DisplayExhibitionData();
        }

        private void DisplayExhibitionData()
        {
            int startRowIndex, endRowIndex;
            // Supplies the current page's row range. The service returns those rows for SiteId,
            // along with the total count that drives the pager.
            PagerHelper.GetDataRetrievalRange(out startRowIndex, out endRowIndex);

            VerticalPlatform.Core.Data.Collections.ExhibitionCollection exhibitions = _exhibitionService.GetExhibitionBySiteIdPageList(SiteId, startRowIndex, endRowIndex);
            pgrExhibition.NumberOfRecords = exhibitions.TotalCount.Value;

            gvExhibition.DataSource = exhibitions;
            gvExhibition.DataBind();
        }

        protected void gvExhibition_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Only data rows carry an Exhibition; other row types give null and are left alone.
            VerticalPlatform.Core.Data.Entities.Exhibition exhibition = e.Row.DataItem as VerticalPlatform.Core.Data.Entities.Exhibition;
            if (exhibition != null)
            {
                HyperLink lnkEdit = e.Row.FindControl("lnkEdit") as HyperLink;
                if (lnkEdit != null)
                {
                    Dictionary<string, string> parameters = new Dictionary<string, string>();
                    parameters.Add("exid", exhibition.Id.ToString(CultureInfo.InvariantCulture));
                    lnkEdit.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.ExhibitionManagement, parameters);
                }
                HyperLink lnkCategories = e.Row.FindControl("lnkCategories") as HyperLink;
                if (lnkCategories != null)
                {
                    // The category and vendor lists open as full pages rather than popups, using
                    // Navigation URLs built from the exhibition id.
                    lnkCategories.NavigateUrl = Navigation.GetExhibitionCategoryListPageUrl(exhibition.Id);
                    
                }
                HyperLink lnkVendors = e.Row.FindControl("lnkVendors") as HyperLink;
                if (lnkVendors != null)
                {
                    lnkVendors.NavigateUrl = Navigation.GetExhibitionVendorListPageUrl(exhibition.Id);
                }
                LinkButton lbtnDelete = e.Row.FindControl("lbtnDelete") as LinkButton;
                if (lbtnDelete != null)
                {
                    // The id is written with the invariant culture to match the invariant
                    // conversion in RowCommand; for example, exhibition 7 stores "7". No confirm
                    // script is attached here, unlike on the category page.
                    lbtnDelete.CommandArgument = exhibition.Id.ToString(CultureInfo.InvariantCulture);
                }
            }
        }

        protected void gvExhibition_RowCommand(object sender, CommandEventArgs e)
        {
            if (e.CommandName == "DeleteExhibition")
            {
                try
                {
                    // Only a DataException from this block is reported as an error message; any
                    // other exception propagates.
                    int exhibitionId = Convert.ToInt32(e.CommandArgument, CultureInfo.InvariantCulture);
                    _exhibitionService.DeleteExhibitionInformation(exhibitionId);
                    // Rebinds because OnLoad already bound the grid while the deleted exhibition
                    // was still present.
                    DisplayExhibitionData();
                    NotifyHelper.SetMessage("Exhibition deleted.", "ok");
                }
                catch (DataException)
                {
                    NotifyHelper.SetMessage("Exhibition deleted failed.", "error");
                }
            }
        }

        #endregion
        /// <summary>
        /// Reports the same Exhibitions subsystem and View operation to PageBase as the category
        /// page does.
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
