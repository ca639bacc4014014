/*
 * Lists the current admin site's bulk email types in a paged, sortable grid and lets authorized
 * users add, edit, open and delete them. The sort column and direction are kept in ViewState so
 * they survive postbacks, and the pager supplies the row range. Every load path ends in
 * LoadBulkEmailTypes, which fetches one page from the service and rebinds both the grid and the
 * pager. Row binding builds each row's links and gates the edit, field and delete actions on the
 * admin's permissions. The row command handler performs the delete and then reloads the list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Admin.Web;
using EvlaRix.Helpers;

namespace EvlaRix.ModuleAdmin.BulkEmail
{
    public partial class BulkEmailTypeList : PageBase
    {
        /// <summary>
        /// ViewState keys for the sort direction and sort column. The direction is stored as one of
        /// the two literal values below, which are also passed straight to the service.
        /// </summary>
        private const string _sortByKey = "SortBy";
        private const string _sortExpressionKey = "SortExpression";
        private const string _ascendingSortOrderKey = "asc";
        private const string _descendingSortOrderKey = "desc";

        private BulkEmailService _bulkEmailService = ServiceFactory.CreateService<BulkEmailService>();

        /// <summary>
        /// Reports the direction the grid is currently sorted in without changing it, and falls
        /// back to ascending until something has been stored, as on a first visit.
        /// </summary>
        private string CurrentSortOrder
        {
            get
            {
                if (ViewState[_sortByKey] == null)
                {
                    return _ascendingSortOrderKey;
                }
                return ((string)ViewState[_sortByKey]);
            }
        }

        /// <summary>
        /// Reading this flips the stored direction and returns the new one, so it must be read only
        /// once per sort request. For example, with nothing stored it stores and returns desc,
        /// because the implied current order is asc. asc becomes desc and desc becomes asc. Any
        /// other stored value returns asc and leaves ViewState unchanged.
        /// </summary>
        private string NextSortOrder
        {
            get
            {
                if (ViewState[_sortByKey] == null)
                {
                    ViewState[_sortByKey] = _descendingSortOrderKey;
                    return _descendingSortOrderKey;
                }
                string currentSortOrder = (string)ViewState[_sortByKey];
                if (currentSortOrder == _ascendingSortOrderKey)
                {
                    ViewState[_sortByKey] = _descendingSortOrderKey;
                    return _descendingSortOrderKey;
                }
                if (currentSortOrder == _descendingSortOrderKey)
                {
                    ViewState[_sortByKey] = _ascendingSortOrderKey;
                    return _ascendingSortOrderKey;
                }
                return _ascendingSortOrderKey;
            }
        }

        /// <summary>
        /// The column sent to the service as the sort key. It is "id" until a header click stores
        /// the grid's SortExpression.
        /// </summary>
        private string CurrentSortExpression
        {
            get
            {
                if (ViewState[_sortExpressionKey] == null)
                {
                    return "id";
                }
                return ((string)ViewState[_sortExpressionKey]);
            }
            set
            {
                ViewState[_sortExpressionKey] = value;
            }
        }

        protected override AdminSubsystem Subsystem
        {
            get { return AdminSubsystem.BulkEmail; }
        }

        protected override AdminOperation Operation
        {
            get { return AdminOperation.Read; }
        }

        #region Events handling
        /// <summary>
        /// Runs on every request, postbacks included. ASP.NET raises the grid and pager postback
        /// events after Load, so the list is bound here with the stored sort and then bound again
        /// by whichever handler fires.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Event subscriptions do not persist between requests, so the pager handler must be
            // attached on each load before the pager can raise it.
            this.pagerBulkEmailType.PageIndexClickEvent += new Pager.PageIndexClick(this.pageIndex_Click);
            // The page size has to be set before LoadBulkEmailTypes runs, because the pager's
            // starting and ending row numbers depend on it.
            this.pagerBulkEmailType.RecordsPerPage = Configuration.GetDefaultPageSize();
            this.LoadBulkEmailTypes(false);
            SetPermitedActions();
        }
        #endregion

        /// <summary>
        /// Without Add permission the add link is hidden rather than left without a target.
        /// </summary>
        private void SetPermitedActions()
        {
            if (AdminContext.IsAuthorized(AdminSubsystem.BulkEmail, AdminOperation.Add))
            {
                lnkAddBulkEmailType.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.BulkEmailType, null);
            }
            else
            {
                lnkAddBulkEmailType.Visible = false;
            }
        }

        /// <summary>
        /// isSorting true means the call comes from a direction change, so NextSortOrder toggles
        /// the stored direction. false reuses the stored direction unchanged.
        /// </summary>
        private void LoadBulkEmailTypes(bool isSorting)
        {
            string sortExpression = string.Empty;
            string sortDirection = string.Empty;

            sortExpression = this.CurrentSortExpression;
            if (isSorting)
            {
                sortDirection = this.NextSortOrder;
            }
            else
            {
                sortDirection = this.CurrentSortOrder;
            }


            // The pager's row numbers bound the page fetched for the current site. The collection
            // holds only that page, while TotalCount carries the full count the pager needs to
            // draw its page links.
            BulkEmailTypeCollection bulkEmailType = _bulkEmailService.GetBulkEmailTypes(AdminContext.Current.Site.Id,
                this.pagerBulkEmailType.StartingRowNumber, this.pagerBulkEmailType.EndingRowNumber,
                sortExpression, sortDirection);
            this.gvBulkEmailType.DataSource = bulkEmailType;
            this.gvBulkEmailType.DataBind();

            this.pagerBulkEmailType.TotalRecords = bulkEmailType.TotalCount.Value;
            this.pagerBulkEmailType.CreatePager();
        }

        /// <summary>
        /// A pager click keeps the current sort direction. The pager itself holds the new page
        /// number.
        /// </summary>
        protected void pageIndex_Click()
        {
            LoadBulkEmailTypes(false);
        }

        /// <summary>
        /// A header click stores the new column, returns to the first page and toggles the
        /// direction. The toggle also happens when a different column is clicked. For example,
        /// sorted asc by id, clicking another column sorts that column desc.
        /// </summary>
        protected void gvBulkEmailType_Sorting(object sender, GridViewSortEventArgs e)
        {
            CurrentSortExpression = e.SortExpression;
            pagerBulkEmailType.ResetCurrentPage();
            LoadBulkEmailTypes(true);
        }

        /// <summary>
        /// Header and footer rows have no BulkEmailType data item, so the cast yields null and
        /// those rows are skipped.
        /// </summary>
        protected void gvBulkEmailType_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            var row = e.Row.DataItem as BulkEmailType;
            if (row != null)
            {
                var lblEmailProvider = e.Row.FindControl("lblEmailProvider") as Label;
                if (lblEmailProvider != null)
                {
                    lblEmailProvider.Text = EnumHelper.GetEmailProviderName(row.EmailProvider);
                }

                // The edit and user field links require Update permission and pass the type id as
                // the bemtid query value. Without that permission they stay visible but are
                // disabled.
                var lnkEdit = e.Row.FindControl("lnkEdit") as HyperLink;
                if (lnkEdit != null)
                {
                    if (AdminContext.IsAuthorized(AdminSubsystem.BulkEmail, AdminOperation.Update))
                    {
                        var idTag = new Dictionary<string, string>();
                        idTag.Add("bemtid", row.Id.ToString(CultureInfo.InvariantCulture));
                        lnkEdit.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.BulkEmailType, idTag);
                    }
                    else
                    {
                        lnkEdit.Enabled = false;
                        lnkEdit.CssClass = "disabled";
                    }
                }

                // The campaign type and user list links are set on every data row regardless of
                // permission. The user list popup reads the type back from the same bemtid value.
                var lnkCampaignTypes = e.Row.FindControl("lnkCampaignTypes") as HyperLink;
                if (lnkCampaignTypes != null)
                {
                    lnkCampaignTypes.NavigateUrl = Navigation.GetCampaignTypeListingPageUrl(row.Id, null);
                }

                var lnkUserField = e.Row.FindControl("lnkUserField") as HyperLink;
                if (lnkUserField != null)
                {
                    if (AdminContext.IsAuthorized(AdminSubsystem.BulkEmail, AdminOperation.Update))
                    {
                        var idTag = new Dictionary<string, string>();
                        idTag.Add("bemtid", row.Id.ToString(CultureInfo.InvariantCulture));
                        lnkUserField.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.BulkEmailTypeField, idTag);
                    }
                    else
                    {
                        lnkUserField.Enabled = false;
                        lnkUserField.CssClass = "disabled";
                    }
                }

                var lnkUsers = e.Row.FindControl("lnkUsers") as HyperLink;
                if (lnkUsers != null)
                {
                    var idTag = new Dictionary<string, string>();
                    idTag.Add("bemtid", row.Id.ToString(CultureInfo.InvariantCulture));
                    lnkUsers.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.BulkEmailUsers, idTag);
                }

                // Delete requires Delete permission. A click first asks for confirmation, with the
                // name escaped by JavaScriptStringEncode so a quote in it cannot break the script.
                // The id travels in CommandArgument to gvBulkEmailType_RowCommand.
                var lbtnDelete = e.Row.FindControl("lbtnDelete") as LinkButton;
                if (lbtnDelete != null)
                {
                    if (AdminContext.IsAuthorized(AdminSubsystem.BulkEmail, AdminOperation.Delete))
                    {
                        const string eventAction = "return confirm('Are you sure to delete {0}?');";
                        lbtnDelete.Attributes.Add("onclick", String.Format(CultureInfo.InvariantCulture, eventAction, HttpUtility.JavaScriptStringEncode(row.Name)));
                        lbtnDelete.CommandArgument = row.Id.ToString(CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        lbtnDelete.Enabled = false;
                        // Appends to the button's existing CSS classes, whereas the disabled
                        // hyperlinks above replace theirs.
                        lbtnDelete.CssClass += " disabled";
                    }

                }

                var ltlCreated = e.Row.FindControl("ltlCreated") as Literal;
                if (ltlCreated != null)
                {
                    // The invariant culture keeps the date text the same whatever the server or
                    // user locale.
                    ltlCreated.Text = row.Created.ToString(CultureInfo.InvariantCulture);
                }

                var ltlModified = e.Row.FindControl("ltlModified") as Literal;
                if (ltlModified != null)
                {
                    ltlModified.Text = row.Modified.ToString(CultureInfo.InvariantCulture);
                }
            }
        }

        /// <summary>
        /// Only the DeleteBulkEmailType command is handled, and a CommandArgument that does not
        /// parse as an integer is ignored.
        /// </summary>
        protected void gvBulkEmailType_RowCommand(object sender, CommandEventArgs e)
        {
            if (e.CommandName == "DeleteBulkEmailType")
            {
                int bulkEmailTypeId = 0;
                if (int.TryParse(e.CommandArgument.ToString(), out bulkEmailTypeId))
                {
                    // The type is read before the delete so its name is still available for the
                    // success message.
                    var bulkEmailType = _bulkEmailService.GetBulkEmailType(bulkEmailTypeId);
                    try
                    {
                        _bulkEmailService.DeleteBulkEmailTypeAndField(bulkEmailTypeId);
                        NotifyHelper.SetMessage("Bulk Email Type '" + bulkEmailType.Name + "' Deleted.", "ok");
                        // Rebinds so the deleted row disappears. Passing true also flips the
                        // stored sort direction through NextSortOrder.
                        LoadBulkEmailTypes(true);
                    }
                    catch (DataException dex)
                    {
                        // A DataException from the delete is logged and reported as the type still
                        // being tied to a campaign type. The list is not reloaded in that case.
                        Log.Error(dex);
                        NotifyHelper.SetMessage("Delete failed. Bulk Email Type associated to a campaign type.", "error");
                    }
                }
            }
        }
    }
}
