/*
 * Lists the site's page types in a grid that can be filtered by page category, and lets an
 * administrator open the add and edit popups or delete a type. The category dropdown is filled
 * once, and the grid is rebound on every load from the current dropdown value, so the filter and
 * reset buttons only have to rebind. RowDataBound fills each row with its edit link, category
 * text, enabled flag, page name and delete argument. RowCommand later reads that row's labels back
 * to decide whether a search page may be deleted.
 */
using System;
using System.Globalization;
using System.Linq;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;

namespace EvlaRix.Platform
{
    public partial class PageType : PageBase
    {
        private PageService _pageService = ServiceFactory.CreateService<PageService>();

        private static void DisplayErrorMessage(string message)
        {
            NotifyHelper.SetMessage(message, "error");
        }

        #region overrides

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (!Page.IsPostBack)
            {
                PopulatePageCategoryDropdown();
            }

            // This runs on postbacks too. By Load the posted dropdown value has been restored, so
            // the grid reflects the current filter before any button handler runs.
            GridViewDataBind();

            lnkAddPageType.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AddEditPageType, null);
        }

        /// <summary>
        /// "-1" stands for all categories. Each other item's value is its enum member as an
        /// invariant integer string, which GridViewDataBind parses back. Unknown is shown by its
        /// enum name, the others through EnumHelper.
        /// </summary>
        private void PopulatePageCategoryDropdown()
        {
            // Populate dropdown with page category values
            ddlPageCategory.Items.Add(new System.Web.UI.WebControls.ListItem("- All -", "-1"));
            ddlPageCategory.Items.Add(new System.Web.UI.WebControls.ListItem(PageCategory.Unknown.ToString(),
                ((int)PageCategory.Unknown).ToString(CultureInfo.InvariantCulture)));
            ddlPageCategory.Items.Add(new System.Web.UI.WebControls.ListItem(
                EnumHelper.GetPageCategoryName(PageCategory.HtmlPage), ((int)PageCategory.HtmlPage).ToString(CultureInfo.InvariantCulture)));
            ddlPageCategory.Items.Add(new System.Web.UI.WebControls.ListItem(
                EnumHelper.GetPageCategoryName(PageCategory.StructuredContentPage),
                ((int)PageCategory.StructuredContentPage).ToString(CultureInfo.InvariantCulture)));
            ddlPageCategory.Items.Add(new System.Web.UI.WebControls.ListItem(
                EnumHelper.GetPageCategoryName(PageCategory.GenPage), ((int)PageCategory.GenPage).ToString(CultureInfo.InvariantCulture)));
            ddlPageCategory.Items.Add(new System.Web.UI.WebControls.ListItem(
                EnumHelper.GetPageCategoryName(PageCategory.SearchPage), ((int)PageCategory.SearchPage).ToString(CultureInfo.InvariantCulture)));
        }

        private void GridViewDataBind()
        {
            PageTypeCollection pageTypeCollection;

	        if (ddlPageCategory.SelectedValue == "-1")
            {
                pageTypeCollection = _pageService.GetPageTypes(AdminContext.Current.Site.Id);
                gvPageType.DataSource = pageTypeCollection;
                gvPageType.DataBind();
            }
            else
            {
                var selectedPageCategory = int.Parse(ddlPageCategory.SelectedValue, CultureInfo.InvariantCulture);
                pageTypeCollection = _pageService.GetPageTypes(AdminContext.Current.Site.Id, selectedPageCategory);
                gvPageType.DataSource = pageTypeCollection;
                gvPageType.DataBind();
            }
        }

        protected void gvPageType_RowDataBound(object sender, System.Web.UI.WebControls.GridViewRowEventArgs e)
        {
            // Set attribute for edit page type link
            var pageType = e.Row.DataItem as VerticalPlatform.Core.Data.Entities.PageType;
            // Header and footer rows have no DataItem, so only data rows are filled in.
            if (pageType != null)
            {
                var lnkEdit = e.Row.FindControl("lnkEdit") as System.Web.UI.WebControls.HyperLink;
                var hdnPageTypeId = e.Row.FindControl("hdnPageTypeId") as System.Web.UI.WebControls.HiddenField;
                if (lnkEdit != null && hdnPageTypeId != null)
                {
                    // The click also writes the page type id into the row's hidden field through
                    // the ASP.NET AJAX $get helper before the popup opens.
                    lnkEdit.Attributes.Add("onclick", "$get('" + hdnPageTypeId.ClientID + "').value = '" + pageType.Id.ToString() + "';");
                    var parameters = new System.Collections.Generic.Dictionary<string, string>();
                    parameters.Add("ptid", pageType.Id.ToString(CultureInfo.InvariantCulture));
                    lnkEdit.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AddEditPageType, parameters);
                }       
                var lblPageCategory = e.Row.FindControl("lblPageCategory") as System.Web.UI.WebControls.Label;
                if (lblPageCategory != null)
                {
                    // The label holds the enum name, which RowCommand compares with
                    // PageCategory.SearchPage.ToString() to detect search pages.
                    lblPageCategory.Text = pageType.PageCategory.ToString();
                }
                var chkEnabled = e.Row.FindControl("chkEnabled") as System.Web.UI.WebControls.CheckBox;
                if (chkEnabled != null)
                {
                    chkEnabled.Checked = pageType.Enabled;
                }
                var lblPage = e.Row.FindControl("lblPage") as System.Web.UI.WebControls.Label;

                // One GetPage call is made per row; when no page is found the label keeps its
                // markup text.
                VerticalPlatform.Core.Data.Entities.Page page = _pageService.GetPage(pageType.PageId);
                if (lblPage != null && page != null)
                {
                    lblPage.Text = page.Name;
                }

                var lbtnDelete = e.Row.FindControl("lbtnDelete") as System.Web.UI.WebControls.LinkButton;
                if (lbtnDelete != null)
                {
                    lbtnDelete.CommandArgument = pageType.Id.ToString(CultureInfo.InvariantCulture);
                }
            }
        }

        protected void gvPageType_RowCommand(object sender, System.Web.UI.WebControls.GridViewCommandEventArgs e)
        {
            if (e.CommandName == "DeletePageType")
            {
                int pageTypeId = 0;
                var isUsedByContent = false;
				if (int.TryParse(e.CommandArgument.ToString(), out pageTypeId))
                {
					int pageId= 0;
                    System.Web.UI.WebControls.LinkButton lnkdelete = (System.Web.UI.WebControls.LinkButton)e.CommandSource;
                    // The button's parent is the table cell and its grandparent the GridViewRow,
                    // so this cast holds only while the button sits directly in a cell of the
                    // template.
                    System.Web.UI.WebControls.GridViewRow row = (System.Web.UI.WebControls.GridViewRow)lnkdelete.Parent.Parent;
                    string pageType = ((System.Web.UI.WebControls.Label)row.FindControl("lblPageCategory")).Text;
                    string pageTypeName= ((System.Web.UI.WebControls.Label)row.FindControl("lblPage")).Text;
                    if (pageType == PageCategory.SearchPage.ToString())
                    {
                        if (gvPageType.DataKeys[row.RowIndex] != null)
                        {
                            // Reads the row's PageId data key, which needs PageId among the grid's
                            // DataKeyNames; if parsing fails pageId stays 0.
                            int.TryParse(gvPageType.DataKeys[row.RowIndex]["PageId"].ToString(), out pageId);
                        }
						var contentMetadataPageCollection = _pageService.GetPageToContentMetadataByPageId(pageId);
                        // A search page is kept when any of its content metadata mappings is
                        // marked Displayed. The message names the page using the row's lblPage
                        // text.
                        if(contentMetadataPageCollection != null && contentMetadataPageCollection.Count(x => x.Displayed) > 0)
						{
                            var errorMessage = new System.Text.StringBuilder();
                            errorMessage.AppendFormat(CultureInfo.InvariantCulture, "MetadataPage {0} has been associated to content hence cannot be deleted", pageTypeName);
							DisplayErrorMessage(errorMessage.ToString()); 
							isUsedByContent = true;
						}

                    }
					if(!isUsedByContent)
					{
                        // Rebinding after the delete drops the removed row from the grid with the
                        // filter still applied.
                        _pageService.DeletePageType(pageTypeId);
                        GridViewDataBind();
					}                    
                }
            }
        }

        /// <summary>
        /// Reports this page to PageBase as the PageType subsystem with the Display operation.
        /// </summary>
        protected override AdminSubsystem Subsystem
        {
            get
            {
                return AdminSubsystem.PageType;
            }
        }

        protected override AdminOperation Operation
        {
            get
            {
                return AdminOperation.Display;
            }
        }

        #endregion

        #region event handler

        protected void btnFilter_Click(object sender, System.EventArgs e)
        {
            GridViewDataBind();
        }

        protected void btnReset_Click(object sender, System.EventArgs e)
        {
            // OnLoad already bound the grid with the previous filter during this postback, so it
            // is rebound after resetting to "-1" to show all types.
            ddlPageCategory.SelectedValue = "-1";
            GridViewDataBind();
        }
        #endregion
    }
}
