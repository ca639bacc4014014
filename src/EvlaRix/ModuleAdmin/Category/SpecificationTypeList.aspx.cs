/*
 * Lists the current site's specification types in a grid, 20 per page, optionally filtered by a
 * search term. The page number and the term travel in the query string as "pageInd" and "st". The
 * filter and reset buttons redirect to a new URL rather than rebinding, and the pager is set to
 * non-postback mode. Each bound row gets links to the edit popup and to the content-parameter
 * settings popup for that type. A server validator rejects text that does not compile as a regular
 * expression.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Web.UI.WebControls;
using System.Globalization;

using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;

namespace EvlaRix.ModuleAdmin.Category
{
    /// <summary>
    /// This page represents specification type list page.
    /// </summary>
    public class SpecificationTypeList : PageBase
    {

        #region "Fields"

        /// <summary>
        /// Shared by the grid, the pager and the service query, so all three agree on how many rows
        /// make a page.
        /// </summary>
        private const int PageSize = 20;

        private ProductService _productService = ServiceFactory.CreateService<ProductService>();

        protected Label lblHeader;
        protected Literal ltlSpecificationName;
        protected TextBox txtSpecificationType;
        protected Button btnFilterSpecificationType;
        protected Button btnReset;
        protected HyperLink lnkAddSpecificationType;
        protected GridView gvListItems;
        protected Pager pagerSpecificationTypeList;

        #endregion

        #region "Properties"

        protected override AdminSubsystem Subsystem
        {
            get { return AdminSubsystem.Category; }
        }

        protected override AdminOperation Operation
        {
            get { return AdminOperation.View; }
        }

        /// <summary>
        /// Defaults to 1 when "pageInd" is missing or not an integer.
        /// </summary>
        private int PageIndex
        {
            get
            {
                string page = this.Request.QueryString["pageInd"];
                int pageInd;
                if (int.TryParse(page, out pageInd))
                {
                    return pageInd;
                }
                return 1;
            }
        }

        /// <summary>
        /// Returns null when "st" is absent or empty. A value of only spaces trims to an empty
        /// string, which DisplaySpecificationTypeList also treats as no filter.
        /// </summary>
        private string SearchText
        {
            get
            {
                string searchText = this.Server.UrlDecode(this.Request.QueryString["st"]);
                if (!string.IsNullOrEmpty(searchText))
                {
                    return searchText.Trim();
                }

                return null;
            }
        }
        #endregion

        #region "Page Events"

        /// <summary>
        /// OnLoad event of the page.
        /// </summary>
        /// <param name="e">Event argument for the OnLoad.</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Sizes are set on every request before binding, since the grid and pager are bound on
            // postbacks too.
            this.gvListItems.PageSize = PageSize;
            this.pagerSpecificationTypeList.RecordsPerPage = PageSize;
            this.pagerSpecificationTypeList.PostBackPager = false;
            this.Title = "Specification Types";

            if (!IsPostBack)
            {
                // Id 0 makes the link open the popup for a new type. The URL is set only on the
                // first load and is kept through view state on postbacks.
                SetAddSpecificationTypePopupUrl(this.lnkAddSpecificationType, 0);
            }

            // Binding on every request keeps the grid rows available to row events and postback
            // handlers.
            this.DisplaySpecificationTypeList(this.SearchText);
        }
        #endregion

        #region "Specification-Type Logic"

        private void DisplaySpecificationTypeList(string searchText)
        {
            SpecificationTypeCollection specificationTypes;

            // Null and empty terms both reach the service as null, so a blank search lists all
            // types.
            if (string.IsNullOrEmpty(searchText))
            {
                specificationTypes = _productService.GetSpecificationTypesBySiteIdPageIndexPageSize(AdminContext.Current.Site.Id, this.PageIndex, PageSize, null);
            }
            else
            {
                specificationTypes = _productService.GetSpecificationTypesBySiteIdPageIndexPageSize(AdminContext.Current.Site.Id, this.PageIndex, PageSize, searchText);
            }

            this.gvListItems.DataSource = specificationTypes;
            this.gvListItems.DataBind();

            // TotalCount is a nullable value read with Value, so the service must fill it. The
            // pager combines it with RecordsPerPage to build its links.
            this.pagerSpecificationTypeList.TotalRecords = specificationTypes.TotalCount.Value;
            this.pagerSpecificationTypeList.CreatePager();
        }
        #endregion

        #region "Grid Events"

        protected void gvListItems_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // DataItem is null for header and footer rows; item is dereferenced only when
            // FindControl finds a link, so rows without the links never touch it.
            VerticalPlatform.Core.Data.Entities.SpecificationType item = e.Row.DataItem as VerticalPlatform.Core.Data.Entities.SpecificationType;

            HyperLink lnkEdit = e.Row.FindControl("lnkEdit") as HyperLink;
            if (lnkEdit != null)
            {
                SetAddSpecificationTypePopupUrl(lnkEdit, item.Id);
            }

            HyperLink lnkSettings = e.Row.FindControl("lnkSettings") as HyperLink;
            if (lnkSettings != null)
            {
                SetContentParameterSettingPopupUrl(lnkSettings, item.Id);
            }
        }

        /// <summary>
        /// Compiles the entered text as a regex only to test it. A pattern such as "a(b" throws
        /// ArgumentException and fails validation, while empty text stays valid.
        /// </summary>
        protected void cmvValidationExpression_ServerValidate(object source, ServerValidateEventArgs args)
        {
            if (!string.IsNullOrEmpty(args.Value))
            {
                try
                {
                    Regex regex = new Regex(args.Value);
                }
                catch (ArgumentException)
                {
                    args.IsValid = false;
                }
            }
        }
        #endregion

        #region "Popup Logic"

        /// <summary>
        /// For specification type add popup, specification type is expected
        /// to be passed in query string. So get the specification type url and
        /// pass the queryString param in javascript.
        /// </summary>
        /// <param name="lnkSpecificationType">Specification type url which has to be set.</param>
        /// <param name="specificationTypeId">Specification type id.</param>
        private void SetAddSpecificationTypePopupUrl(HyperLink lnkSpecificationType, int specificationTypeId)
        {
            // "spectypeid" carries the type to edit, or 0 for a new one.
            Dictionary<string, string> queryString = new Dictionary<string, string>();
            queryString.Add("spectypeid", specificationTypeId.ToString(CultureInfo.InvariantCulture));

            lnkSpecificationType.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.SpecificationType, queryString);
        }

        protected void pagerSpecificationTypeList_PageIndexClick()
        {
            // Rebinds with the current term; OnLoad has already bound once on this request.
            this.DisplaySpecificationTypeList(this.SearchText);
        }
        #endregion

        #region "Filter Logic"

        protected void btnFilterSpecificationType_Click(object sender, EventArgs e)
        {
            string relativePath = this.Request.AppRelativeCurrentExecutionFilePath;

            // The new URL carries only "st", so a new search starts back on page 1.
            string redirectPath = relativePath + "?st=" + this.Server.UrlEncode(txtSpecificationType.Text.Trim());
            this.Response.Redirect(redirectPath);
        }

        protected void btnReset_Click(object sender, EventArgs e)
        {
            this.txtSpecificationType.Text = string.Empty;

            // Redirecting to the bare path drops both "st" and "pageInd", which shows the
            // unfiltered first page.
            string redirectPath = this.Request.AppRelativeCurrentExecutionFilePath;
            this.Response.Redirect(redirectPath);
        }
        #endregion

        #region "ContentParameterSetting Popup Logic"

        /// <summary>
        /// For ContentParameterSetting  popup, ContentId  is expected
        /// to be passed in query string. So get the ContentParameterSettingUrl url and
        /// pass the QueryString parameter in javascript.
        /// </summary>
        /// <param name="lnkContentParameterSetting">Content parameter setting url which has to be set.</param>
        /// <param name="contentId">Content id.</param>
        private void SetContentParameterSettingPopupUrl(HyperLink lnkContentParameterSetting, int contentId)
        {
            // "ctid" carries the numeric value of the SpecificationType content type and "cid"
            // carries the type's id, so the popup receives both the id and the content type it
            // belongs to.
            string contentTypeId = ((int)(ContentType.SpecificationType)).ToString(CultureInfo.InvariantCulture);

            Dictionary<string, string> queryString = new Dictionary<string, string>();
            queryString.Add("cid", contentId.ToString(CultureInfo.InvariantCulture));
            queryString.Add("ctid", contentTypeId);

            lnkContentParameterSetting.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.ContentParameterSetting, queryString);
        }

        #endregion
    }
}
