/*
 * Admin page that lists the current site's client tokens one page at a time, with links to add,
 * edit and delete them. OnLoad points the add link at the popup, hooks the pager and binds the
 * grid through LoadClientTokens. clientList_RowDataBound fills each row's controls. A delete
 * command removes a token and rebinds the grid. A pager click saves the chosen page in ViewState
 * and then rebinds.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;
using System.Globalization;

namespace EvlaRix.Platform.Site
{
    public partial class ClientTokens : PageBase
    {
        private SiteService _siteService = ServiceFactory.CreateService<SiteService>();

        #region PageBase Members

        protected override AdminSubsystem Subsystem
        {
            get { return AdminSubsystem.Sites; }
        }

        protected override AdminOperation Operation
        {
            get { return AdminOperation.View; }
        }

        #endregion

        #region Private Members

        /// <summary>
        /// Current 1-based page, kept in ViewState as a string so it survives postbacks; a missing
        /// or empty entry is reset to 1 before parsing.
        /// </summary>
        private int PageNumber
        {
            get
            {
                if (this.ViewState["ClientTokens.PageNumber"] == null
                    || string.IsNullOrEmpty(this.ViewState["ClientTokens.PageNumber"].ToString()))
                {
                    this.ViewState["ClientTokens.PageNumber"] = 1;
                }

                return int.Parse(this.ViewState["ClientTokens.PageNumber"].ToString());
            }
            set
            {
                this.ViewState["ClientTokens.PageNumber"] = value.ToString();
            }
        }

        #endregion

        #region PageEvents

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The empty query dictionary leaves out the ctid value that each row's edit link
            // carries.
            addClientToken.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AddEditClientToken, new Dictionary<string, string>());
            clientListPager.PageIndexClickEvent += clientListPagerIndex_Click;
            clientListPager.RecordsPerPage = Configuration.GetDefaultPageSize();
            LoadClientTokens();
        }

        #endregion

        protected void clientList_RowCommand(object sender, GridViewCommandEventArgs e)
        {

            // The page only needs View, so deleting is checked separately against Delete; without
            // that right the command does nothing, not even a reload.
            if (e.CommandName == "DeleteToken" && AdminContext.IsAuthorized(Subsystem, AdminOperation.Delete))
            {
                // A non-numeric argument skips the delete and the message, but the grid is still
                // reloaded.
                if (int.TryParse(e.CommandArgument.ToString(), out int Id))
                {
                    _siteService.DeleteClientToken(Id);

                    NotifyHelper.SetMessage("Client deleted successfully.", "ok");
                }
                LoadClientTokens();
            }
        }

        protected void clientList_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                ClientToken clientToken = e.Row.DataItem as ClientToken;
                if (clientToken != null)
                {
                    Literal clientName = e.Row.FindControl("clientName") as Literal;
                    clientName.Text = clientToken.Name;

                    Literal clientEmail = e.Row.FindControl("clientEmail") as Literal;
                    clientEmail.Text = clientToken.Email;

                    Literal clientTokenValue = e.Row.FindControl("clientToken") as Literal;
                    clientTokenValue.Text = clientToken.Token;

                    CheckBox customEnabled = e.Row.FindControl("clientEnabled") as CheckBox;
                    customEnabled.Checked = clientToken.Enabled;

                    CheckBox logoEnabled = e.Row.FindControl("siteLogo") as CheckBox;
                    logoEnabled.Checked = clientToken.SiteLogo;

                    HyperLink editClientToken = e.Row.FindControl("edit") as HyperLink;
                    Dictionary<string, string> queryStrings = new Dictionary<string, string>();
                    queryStrings.Add("ctid", clientToken.Id.ToString());
                    // The row's Id goes in as ctid so the shared add/edit popup receives which
                    // token was chosen.
                    editClientToken.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AddEditClientToken, queryStrings);

                    LinkButton deleteClientToken = e.Row.FindControl("delete") as LinkButton;
                    // The name is JavaScript-encoded so quotes in it cannot break the
                    // single-quoted confirm string; cancelling the dialog returns false and stops
                    // the postback.
                    string confirmation = string.Format(CultureInfo.InvariantCulture, "return confirm('Are you sure to remove {0}?');", HttpUtility.JavaScriptStringEncode(clientToken.Name));

                    deleteClientToken.Attributes.Add("onclick", confirmation);
                    // Written with the invariant culture so int.TryParse in clientList_RowCommand
                    // reads the same Id back.
                    deleteClientToken.CommandArgument = clientToken.Id.ToString(CultureInfo.InvariantCulture);

                }
            }
        }


        private void LoadClientTokens()
        {
            // Rows are requested as an inclusive 1-based range: with a page size of 20, page 3
            // gives startIndex 41 and endIndex 60.
            int startIndex = (PageNumber - 1) * Configuration.GetDefaultPageSize() + 1;
            int endIndex = PageNumber * Configuration.GetDefaultPageSize();
            var tokenList = _siteService.GetClientTokensBySiteIdWithPaging(AdminContext.Current.Site.Id, startIndex, endIndex);
            clientListPager.TotalRecords = tokenList.TotalCount.Value;
            clientList.DataSource = tokenList;
            clientList.DataBind();

            if (tokenList.TotalCount.HasValue)
            {
                clientListPager.TotalRecords = tokenList.TotalCount.Value;
                clientListPager.CreatePager();
            }
        }

        protected void clientListPagerIndex_Click()
        {
            // Stored before reloading because LoadClientTokens reads PageNumber to work out the
            // row range.
            PageNumber = clientListPager.CurrentPageNumber;
            LoadClientTokens();
        }
    }
}
