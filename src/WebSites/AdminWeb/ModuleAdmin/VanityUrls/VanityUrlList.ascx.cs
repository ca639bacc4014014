/*
 * Pages through the current site's vanity URLs with view counts, edit links and delete buttons.
 * Every load first restores the pager from the page number kept in ViewState, then
 * LoadVanityUrlList fetches one page by a 1-based inclusive row range and binds it to the
 * repeater, whose ItemDataBound fills each row. The Add link and each Delete button depend on the
 * admin's permissions, and Edit links open the AddVanityUrl popup with the record id as "vanid".
 * Deletes arrive as repeater commands, and the list is reloaded after each delete or pager click.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Web;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Data.CompositeEntities;
using System.Web.UI.WebControls;
using EvlaRix.Helpers;

namespace EvlaRix.ModuleAdmin.VanityUrls
{
    public partial class VanityUrlList : PageBase
    {
        FixedUrlService _fixedUrlService = ServiceFactory.CreateService<FixedUrlService>();

        private static int PageSize { get { return Configuration.GetDefaultPageSize(); } }

        protected override AdminSubsystem Subsystem { get { return AdminSubsystem.VanityUrl; } }

        protected override AdminOperation Operation { get { return AdminOperation.Detail; } }

        /// <summary>
        /// Defaults to page 1 when ViewState holds no value or an empty one, and persists the
        /// current page across postbacks.
        /// </summary>
        private int PageIndex
        {
            get
            {
                int pageIndex = 1;

                if (ViewState["PageIndex"] != null && !string.IsNullOrEmpty(ViewState["PageIndex"].ToString()))
                {
                    pageIndex = Convert.ToInt32(ViewState["PageIndex"], CultureInfo.InvariantCulture);
                }

                return pageIndex;
            }
            set { ViewState["PageIndex"] = value; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The pager must be initialized before LoadVanityUrlList reads CurrentPageNumber, and
            // this runs on postbacks too.
            IntializePager();

            if (!IsPostBack)
            {
                Title = "Vanity Url List";

                if (AdminContext.IsAuthorized(AdminSubsystem.VanityUrl, AdminOperation.Add))
                {
                    this.lnkAddNew.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AddVanityUrl);
                }
                else
                {
                    this.lnkAddNew.Visible = false;
                }
            }

            // The list is rebuilt on every request, so a delete or page change loads it a second
            // time later in the same request with the new state.
            LoadVanityUrlList();
        }

        private void IntializePager()
        {
            pagerVanityUrl.RecordsPerPage = PageSize;
            // A stored page of zero or less is ignored, and the pager keeps its own page number.
            if (this.PageIndex > 0)
                pagerVanityUrl.CurrentPageNumber = PageIndex;
        }

        private void LoadVanityUrlList()
        {
            this.PageIndex = pagerVanityUrl.CurrentPageNumber;
            // With PageSize 20 and PageIndex 3, start is 41 and end is 60, the inclusive rows of
            // the third page.
            int start = PageSize * (PageIndex - 1) + 1;
            int end = PageSize * PageIndex;

            VanityInformationCollection vanityList = _fixedUrlService.GetVanityInformationBySiteId(AdminContext.Current.Site.Id, start, end);

            //MAP PAGER                        
            pagerVanityUrl.TotalRecords = vanityList.TotalCount.Value;
            // TotalRecords is assigned before CreatePager so the pager can build its page links
            // from the full count.
            pagerVanityUrl.CreatePager();

            rptVanityList.DataSource = vanityList;
            rptVanityList.DataBind();

        }

        protected void rptVanityList_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            VanityInformation VanityInformation = e.Item.DataItem as VanityInformation;
            // Rows whose data item is not a VanityInformation, or that have no VanityUrl, are left
            // as the markup renders them.
            if (VanityInformation != null)
            {
                VanityUrl VanityUrl = VanityInformation.VanityUrl;
                if (VanityUrl != null)
                {
                    Label lblShortUrl = e.Item.FindControl("lblShortUrl") as Label;
                    if (lblShortUrl != null)
                    {
                        // Label text is rendered as raw HTML, so stored URLs are HTML-encoded
                        // before display.
                        lblShortUrl.Text = HttpUtility.HtmlEncode(VanityUrl.ShortUrl);
                    }

                    Label lblRedirectUrl = e.Item.FindControl("lblRedirectUrl") as Label;
                    if (lblRedirectUrl != null)
                    {
                        lblRedirectUrl.Text = HttpUtility.HtmlEncode(VanityUrl.RedirectUrl);
                    }

                    Label lblViews = e.Item.FindControl("lblViews") as Label;
                    if (lblViews != null)
                    {
                        lblViews.Text = VanityInformation.TotalViews.ToString(CultureInfo.InvariantCulture);
                    }

                    CheckBox chkEnabled = e.Item.FindControl("chkEnabled") as CheckBox;
                    if (chkEnabled != null)
                    {
                        chkEnabled.Checked = VanityUrl.Enabled;
                    }

                    HyperLink lnkEdit = e.Item.FindControl("lnkEdit") as HyperLink;
                    if (lnkEdit != null)
                    {
                        // Unlike Delete, the Edit link is shown without a permission check.
                        Dictionary<string, string> parameters = new Dictionary<string, string>();
                        parameters.Add("vanid", VanityUrl.Id.ToString(CultureInfo.InvariantCulture));
                        lnkEdit.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AddVanityUrl, parameters);
                        lnkEdit.Visible = true;
                    }

                    LinkButton lnkDelete = e.Item.FindControl("lbtnDelete") as LinkButton;
                    if (lnkDelete != null)
                    {
                        if (AdminContext.IsAuthorized(AdminSubsystem.VanityUrl, AdminOperation.Delete))
                        {
                            string script = @"return confirm('Are you sure to remove {0}?');";
                            // The short URL is JavaScript-string encoded so quotes in it cannot
                            // break the confirm call; if the user cancels, the confirm returns
                            // false and no postback happens.
                            string confirmText = string.Format(CultureInfo.InvariantCulture, script, HttpUtility.JavaScriptStringEncode(VanityUrl.ShortUrl));
                            lnkDelete.Attributes.Add("onclick", confirmText);
                            // The record id travels as the CommandArgument and is parsed back in
                            // rptVanityList_ItemCommand.
                            lnkDelete.CommandArgument = VanityUrl.Id.ToString(CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            // Users without delete permission still see the button, but it is
                            // disabled and marked with an extra "disabled" CSS class.
                            lnkDelete.Enabled = false;
                            lnkDelete.CssClass = lnkDelete.CssClass + " disabled";
                        }
                        lnkDelete.Visible = true;
                    }
                }
            }
        }

        protected void rptVanityList_ItemCommand(object source, CommandEventArgs e)
        {
            if (e.CommandName == "Delete")
            {
                // The record is fetched again by id; if it no longer exists, nothing is deleted
                // and no message is shown, but the list is still reloaded.
                VanityUrl vanityUrl = _fixedUrlService.GetVanityUrl(Convert.ToInt32(e.CommandArgument, CultureInfo.InvariantCulture));
                if (vanityUrl != null)
                {
                    string message = string.Empty;
                    string messageType;
                    try
                    {
                        _fixedUrlService.DeleteVanityUrl(vanityUrl.Id);
                        message = "Vanity url '" + vanityUrl.ShortUrl + "' deleted.";
                        messageType = "ok";
                    }
                    catch (ConstraintException)
                    {
                        message = "Vanity url '" + vanityUrl.ShortUrl + "' Delete failed.";
                        messageType = "error";
                    }

                    NotifyHelper.SetMessage(message, messageType);
                }
            }

            LoadVanityUrlList();
        }

        /// <summary>
        /// Stores the page number chosen on the pager and reloads that page; OnLoad has already
        /// bound the previously stored page in this request.
        /// </summary>
        protected void pagerVanityUrl_IndexClick()
        {
            this.PageIndex = this.pagerVanityUrl.CurrentPageNumber;
            this.LoadVanityUrlList();
        }
    }
}
