/*
 * Admin page that lists the categories of one exhibition, chosen by the exid query value, one page
 * at a time. OnLoad resolves the exhibition id and title, binds the grid and builds the add link.
 * Binding raises RowDataBound for each row, which sets up the edit, vendor sort and delete
 * controls. Deleting takes two steps: a client confirm script stores the row's category id in a
 * hidden field, then the postback's RowCommand reads that field, deletes the category and rebinds
 * the grid.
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
    public class ExhibitionCategoryList : VerticalPlatform.Admin.Web.UI.PageBase
    {
        #region Private Members

        /// <summary>
        /// Shared by every handler and created once for each page instance.
        /// </summary>
        private readonly ExhibitionService
            _exhibitionService = ServiceFactory.CreateService<ExhibitionService>();

        /// <summary>
        /// Stays 0 when exid is absent, so the list query, the add link and the edit links then all
        /// carry 0.
        /// </summary>
        private int _exhibitionId;
        private string _title;
        #endregion

        #region Protected Members

        protected Literal ltlTitle;
        protected HyperLink lnkAdd;
        protected GridView gvExhibitionCategory;
        protected HiddenField hdnExhibitionCategoryId;
        protected Pager pgrExhibitionCategory;
        protected Button btnBack;

        #endregion

        #region Protected Methods

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!string.IsNullOrEmpty(Request.QueryString["exid"]))
            {
                _exhibitionId = int.Parse(Request.QueryString["exid"], CultureInfo.InvariantCulture);
                VerticalPlatform.Core.Data.Entities.Exhibition exhibition = _exhibitionService.GetExhibition(_exhibitionId);
                if (exhibition != null)
                {
                    // Example: an exhibition named Expo gives the title "Categories - Expo". An
                    // unknown id leaves _title null, so the plain title below is used.
                    _title = "Categories - " + exhibition.Name;
                }
            }

            if (string.IsNullOrEmpty(_title))
            {
                _title = "Categories";
            }
            ltlTitle.Text = _title;
            // Runs on every load, postbacks included, so the grid is already bound before any
            // RowCommand handler runs.
            DisplayExhibitionCategoryList();
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            // The add popup receives the current exhibition id, so a new category is created under
            // this exhibition.
            parameters.Add("exid", _exhibitionId.ToString(CultureInfo.InvariantCulture));
            lnkAdd.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.ExhibitionCategory, parameters);
        }

        private void DisplayExhibitionCategoryList()
        {
            int startRowIndex, endRowIndex;
            // The helper supplies the row range for the pager's current page. The service returns
            // only those rows, plus the total count.
            PagerHelper.GetDataRetrievalRange(out startRowIndex, out endRowIndex);

            VerticalPlatform.Core.Data.Collections.ExhibitionCategoryCollection exhibitionCategories =
                _exhibitionService.GetExhibitionCategoriesByExhibitionIdPageList(_exhibitionId, startRowIndex, endRowIndex);
            // The total count, not the number of rows on this page, tells the pager how many pages
            // exist.
            pgrExhibitionCategory.NumberOfRecords = exhibitionCategories.TotalCount.Value;

            gvExhibitionCategory.DataSource = exhibitionCategories;
            gvExhibitionCategory.DataBind();

        }

        protected void gvExhibitionCategory_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // DataItem is an ExhibitionCategory only for data rows. Header, footer and pager rows
            // give null and are skipped.
            VerticalPlatform.Core.Data.Entities.ExhibitionCategory category = e.Row.DataItem as VerticalPlatform.Core.Data.Entities.ExhibitionCategory;
            if (category != null)
            {
                HyperLink lnkEdit = e.Row.FindControl("lnkEdit") as HyperLink;
                if (lnkEdit != null)
                {
                    Dictionary<string, string> parameters = new Dictionary<string, string>();
                    parameters.Add("exid", _exhibitionId.ToString(CultureInfo.InvariantCulture));
                    parameters.Add("excatid", category.Id.ToString(CultureInfo.InvariantCulture));
                    lnkEdit.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.ExhibitionCategory, parameters);
                }
                HyperLink lnkSort = e.Row.FindControl("lnkSort") as HyperLink;
                if (lnkSort != null)
                {
                    // This is one service call per row, used only to decide whether the sort popup
                    // has any vendors to order.
                    var categories = _exhibitionService.GetExhibitionCategoryToExhibitionVendorsByExhibitionCategoryId(category.Id);
                    if (categories.Count > 0)
                    {
                        Dictionary<string, string> parameters = new Dictionary<string, string>();
                        parameters.Add("excatid", category.Id.ToString(CultureInfo.InvariantCulture));
                        lnkSort.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.ExhibitionVendorSort, parameters);
                    }
                    else
                    {
                        // With no vendors linked, the sort link is disabled and its styling is
                        // cleared, so it does not look clickable.
                        lnkSort.Enabled = false;
                        lnkSort.CssClass = string.Empty;
                    }
                }
                LinkButton lbtnDelete = e.Row.FindControl("lbtnDelete") as LinkButton;
                if (lbtnDelete != null)
                {
                    // On confirm, the script writes this row's id into the shared hidden field
                    // before the button posts back; for example, id 42 sets the field to '42'. On
                    // cancel, returning false stops the postback. RowCommand reads this field
                    // rather than CommandArgument.
                    string sScript = "if(confirm('Are you sure?')){" +
                                     "$get('" + hdnExhibitionCategoryId.ClientID + "').value = '" +
                                     category.Id + "';" +
                                     "}else{" +
                                     "return false;" +
                                     "}";
                    lbtnDelete.Attributes.Add("onclick", sScript);
                }
            }
        }

        protected void btnBack_Click(object sender, EventArgs e)
        {
            Response.Redirect(Navigation.GetExhibitionListUrl());
        }

        protected void gvExhibitionCategory_RowCommand(object sender, CommandEventArgs e)
        {
            if (e.CommandName == "DeleteCategory")
            {
                int id = 0;
                // If the hidden field is empty or not numeric, nothing is deleted and no message
                // is shown.
                if (int.TryParse(hdnExhibitionCategoryId.Value, out id))
                {
                    try
                    {
                        _exhibitionService.DeleteExhibitionCategory(id);
                        // OnLoad bound the grid before this handler ran, so it is rebound here to
                        // drop the deleted row.
                        DisplayExhibitionCategoryList();
                        NotifyHelper.SetMessage("Exhibition category deleted.", "ok");
                    }
                    catch (DataException)
                    {
                        // Only a DataException becomes an error message; any other exception
                        // propagates.
                        NotifyHelper.SetMessage("Exhibition category delete failed.", "error");
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Reports this page to PageBase as part of the Exhibitions subsystem, with the View
        /// operation.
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
