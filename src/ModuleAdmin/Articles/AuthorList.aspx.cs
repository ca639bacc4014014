/*
 * Shows a paged grid of the current site's authors, either all of them or those matching an id or
 * name filter. OnLoad rebinds the grid on every request. The filter and reset buttons change the
 * search state and rebind again. Whether the filter applies is kept in ViewState through
 * SearchEnabled, so it survives paging postbacks. The pager control supplies the row range and
 * receives the total count after each bind.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;

namespace EvlaRix.ModuleAdmin.Articles
{
    public partial class AuthorList : PageBase
    {
        private readonly ArticleService _articleService = ServiceFactory.CreateService<ArticleService>();
        private readonly LocationService _locationService = ServiceFactory.CreateService<LocationService>();
        /// <summary>
        /// Set only in btnFilter_Click and not persisted, so the "No Authors found" notice appears
        /// only on the request where Filter was clicked, not when paging through filtered results.
        /// </summary>
        private bool searchEnabledAndFilterClick;
        protected override AdminSubsystem Subsystem => AdminSubsystem.Rich;
        protected override AdminOperation Operation => AdminOperation.View;

        /// <summary>
        /// Persisted in ViewState, so the filter stays applied across postbacks until Reset clears
        /// it. Missing state reads as false.
        /// </summary>
        private bool SearchEnabled
        {
            get
            {
                if (ViewState["SearchEnabled"] == null)
                    return false;
                else
                    return Convert.ToBoolean(ViewState["SearchEnabled"], CultureInfo.InvariantCulture);
            }
            set
            {
                ViewState["SearchEnabled"] = value;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            Title = "Author List";
            this.lnkAddAuthor.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AuthorList, null);
            // Runs on every load, postbacks included, so the pager event has a handler whenever a
            // page link is clicked.
            this.pgrAuthor.PageIndexClickEvent += new Pager.PageIndexClick(this.pageIndex_Click);
            // Runs before any button click handler. The filter and reset handlers then bind the
            // grid a second time with the new state.
            LoadAuthorData();
        }

        protected void gvAuthorList_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            Author author = e.Row.DataItem as Author;
            if (author != null)
            {
                LinkButton lnkDelete = e.Row.FindControl("lbtnEdit") as LinkButton;
                if (lnkDelete != null)
                {
                    // Writes this author's id into the hidden field on the client when the link is
                    // clicked, using the ASP.NET AJAX $get helper.
                    lnkDelete.Attributes.Add("onclick", "$get('" + this.hdnAuthorId.ClientID + "').value = '" + author.Id.ToString() + "';");
                }

                CheckBox chkActive = e.Row.FindControl("chkEnabledAuthor") as CheckBox;
                if (chkActive != null)
                {
                    chkActive.Checked = author.Enabled;
                }

                Label lblContinent = e.Row.FindControl("lblCountry") as Label;
                if (lblContinent != null && author.CountryId.HasValue)
                {
                    // The country is looked up once per row, and only when the author has a
                    // country id. If no country is found, the label stays unchanged.
                    VerticalPlatform.Core.Data.Entities.Country country = _locationService.GetCountry(author.CountryId.Value);
                    if (country != null)
                    {
                        lblContinent.Text = country.Name;
                    }
                }

                HyperLink lnkName = e.Row.FindControl("lnkEdit") as HyperLink;
                if (lnkName != null)
                {
                    lnkName.Attributes.Add("onclick", "$get('" + this.hdnAuthorId.ClientID + "').value = '" + author.Id.ToString() + "';");
                    Dictionary<string, string> QueryString = new Dictionary<string, string>();
                    QueryString.Add("autid", author.Id.ToString(CultureInfo.InvariantCulture));
                    // The name link opens the author popup with the author id passed as "autid".
                    lnkName.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AuthorList, QueryString);
                }
            }
        }

        protected void pageIndex_Click()
        {
            LoadAuthorData();
        }

        private void LoadAuthorData()
        {
            // The page size is set before the row numbers are read, since the pager derives them
            // from RecordsPerPage and the current page.
            pgrAuthor.RecordsPerPage = Configuration.GetDefaultPageSize();
            int pageIndex = this.pgrAuthor.StartingRowNumber;
            int pageSize = this.pgrAuthor.EndingRowNumber;
            AuthorCollection authors = new AuthorCollection();

            if (SearchEnabled)
            {
                int? authorID = null;
                string firstName = null;
                string lastName = null;

                int filterAuthorID;
                // The id filter is used only when the text parses as an int. Name filters are used
                // only when they are non-empty after trimming, and otherwise stay null.
                if (int.TryParse(txtAuthorId.Text.Trim(), out filterAuthorID))
                {
                    authorID = Convert.ToInt32(txtAuthorId.Text.Trim().ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
                }
                if (!string.IsNullOrEmpty(txtFirstName.Text.Trim()))
                {
                    firstName = txtFirstName.Text.Trim();
                }
                if (!string.IsNullOrEmpty(txtLastName.Text.Trim()))
                {
                    lastName = txtLastName.Text.Trim();
                }

                authors = this._articleService.GetAuthorsByAuthorIdOrFirstNameOrLastName(AdminContext.Current.Site.Id, authorID, firstName, lastName, pageIndex, pageSize);

                if (authors.Count == 0 && searchEnabledAndFilterClick)
                {
                    NotifyHelper.SetMessage("No Authors found.", "info");
                }
            }
            else
            {
                authors = this._articleService.GetAuthors(AdminContext.Current.Site.Id, pageIndex, pageSize);
            }

            gvAuthorList.DataSource = authors;
            gvAuthorList.DataBind();
            // TotalCount is the full match count, which the pager uses to build its page links.
            pgrAuthor.TotalRecords = authors.TotalCount.Value;
            pgrAuthor.CreatePager();

        }

        protected void btnFilter_Click(object sender, EventArgs e)
        {
            SearchEnabled = true;
            searchEnabledAndFilterClick = true;
            // Returns to page 1 so the new filter's results start at their first page.
            pgrAuthor.CurrentPageNumber = 1;
            this.LoadAuthorData();
        }

        protected void btnReset_Click(object sender, EventArgs e)
        {
            txtAuthorId.Text = String.Empty;
            txtFirstName.Text = String.Empty;
            txtLastName.Text = String.Empty;
            pgrAuthor.CurrentPageNumber = 1;
            // Turns filtering off in ViewState, so later loads list every author again.
            SearchEnabled = false;
            LoadAuthorData();
        }

    }
}
