/*
 * Lists soft-deleted articles, or deleted article templates when the template checkbox is ticked,
 * in a paged, sortable grid. The list can be filtered by type, title, date range, featured levels
 * and author, and users with the right permissions can restore or permanently delete rows. OnLoad
 * sets the page size, title and column visibility, binds the type and author lists on the first
 * request, and then calls DisplayArticleList on every request. Postback handlers for filtering,
 * sorting, paging, resetting and row commands run after that and rebind with their changes.
 * Filter, sort and page state live in the controls and ViewState rather than in fields, so each
 * request rebuilds the query from them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;
using Admin = VerticalPlatform.Admin;

namespace EvlaRix.ModuleAdmin.Articles
{
    /// <summary>
    /// Display the deleted articles list to an administration user, 
    /// who is authorised to access the Articles Subsystem.
    /// </summary>
    public partial class DeletedArticleList : Admin.Web.UI.PageBase
    {
        #region Private Fields

        /// <summary>
        /// ViewState key for the grid column last chosen for sorting; it stays empty until a
        /// sortable header is clicked.
        /// </summary>
        private const string SortExpressionKey = "SortExpression";

        /// <summary>
        /// Sort column passed to GetArticles, in descending order, whenever no sort expression has
        /// been stored yet.
        /// </summary>
        private const string DefaultSortExpressionKey = "modified";

        /// <summary>
        /// ViewState key for the current direction, which holds AscendingSortOrderKey or
        /// DescendingSortOrderKey once set.
        /// </summary>
        private const string SortByKey = "SortBy";

        private const string AscendingSortOrderKey = "asc";

        private const string DescendingSortOrderKey = "desc";

        private const string PageName = "DeletedArticleList";

        /// <summary>
        /// Rows per page; the grid, the pager and GetArticles all use it, so the pager's page count
        /// matches what the service returns.
        /// </summary>
        private const int PageSize = 20;

        /// <summary>
        /// Indexes into gvDeletedArticles.Columns and row cells. They must match the grid's column
        /// order, because OnLoad hides columns and the DataBound handler reads cell text at these
        /// positions.
        /// </summary>
        private const int ArticleIdColumn = 0;

        private const int CreatedColumn = 5;

        private const int FeaturedLevelColumn = 4;

        private const int PublishedColumn = 7;

        private const int EnabledColumn = 8;

        private const int ArticleTypeColumn = 1;

        // Indexes of each featured level checkbox
        private const int Level1 = 0;
        private const int Level2 = 1;
        private const int Level3 = 2;
        /// <summary>
        /// Index of the 'No Levels' item in chklFeaturedSettingsFilter; DisplayArticleList refuses
        /// to combine it with items 0 to 2.
        /// </summary>
        private const int NoLevels = 3;     // Used when searching Deleted Articles with no levels

        #endregion
        #region Overriden Properties

        /// <summary>
        /// Opening the page requires View rights on Articles; the restore and delete buttons are
        /// checked separately per row against Add and Remove rights.
        /// </summary>
        protected override AdminSubsystem Subsystem
        {
            get { return AdminSubsystem.Articles; }
        }

        protected override AdminOperation Operation
        {
            get { return AdminOperation.View; }
        }

        #endregion

        #region Private Fields

        private ArticleService _articleService = ServiceFactory.CreateService<ArticleService>();

        private BulkEmailService _bulkEmailService = ServiceFactory.CreateService<BulkEmailService>();

        #endregion

        #region Private Properties

        /// <summary>
        /// One-based page number kept in ViewState across postbacks; returns 1 when the stored
        /// value converts to an empty string. It is set to 1 on the first request, on filtering and
        /// on reset, and to the pager's number on page clicks.
        /// </summary>
        private int PageIndex
        {
            get
            {
                if ( string.IsNullOrEmpty( ViewState["PageIndex"].ToString() ) )
                    return 1;
                return Convert.ToInt32( ViewState["PageIndex"], CultureInfo.InvariantCulture );
            }
            set
            {
                ViewState["PageIndex"] = value;
            }
        }

        /// <summary>
        /// Direction stored in ViewState, or empty if none; reading it never changes state, unlike
        /// NextSortOrder.
        /// </summary>
        private string CurrentSortOrder
        {
            get
            {
                if ( ViewState[SortByKey] == null )
                    return string.Empty;
                return (string)ViewState[SortByKey];
            }
        }
        private string CurrentSortExpression
        {
            get
            {
                if ( ViewState[SortExpressionKey] == null )
                    return string.Empty;

                return (string)ViewState[SortExpressionKey];
            }
            set
            {
                ViewState[SortExpressionKey] = value;
            }
        }


        /// <summary>
        /// Reading this property flips the stored direction and returns the new one. With nothing
        /// stored it stores and returns desc; desc becomes asc and asc becomes desc. An
        /// unrecognised stored value returns asc without changing the store.
        /// </summary>
        private string NextSortOrder
        {
            get
            {
                if ( ViewState[SortByKey] == null )
                {
                    ViewState[SortByKey] = DescendingSortOrderKey;
                    return DescendingSortOrderKey;

                }
                else
                {
                    var currentSortOrder = (string)ViewState[SortByKey];

                    if ( currentSortOrder == AscendingSortOrderKey )
                    {
                        ViewState[SortByKey] = DescendingSortOrderKey;
                        return DescendingSortOrderKey;
                    }
                    else if ( currentSortOrder == DescendingSortOrderKey )
                    {
                        ViewState[SortByKey] = AscendingSortOrderKey;
                        return AscendingSortOrderKey;
                    }
                    else
                        return AscendingSortOrderKey;
                }
            }
        }


        /// <summary>
        /// Not kept across postbacks; OnLoad sets it from chkDeletedTemplates on each request, so
        /// it is false unless that box is ticked.
        /// </summary>
        private bool IsArticleTemplate
        {
            get;
            set;
        }

        #endregion

        #region Page Events

        protected override void OnLoad( EventArgs e )
        {
            base.OnLoad( e );


            // Set on every load so the grid and pager agree with the PageSize that GetArticles
            // uses.
            gvDeletedArticles.PageSize = PageSize;
            pagerDeletedArticleList.RecordsPerPage = PageSize;

            lblMessage.Text = string.Empty;
            // Pressing Enter in the form runs the filter button's click handler.
            Form.DefaultButton = btnfilter.UniqueID;

            //If user has checked the deleted templates we set the IsArticleTemplate to true
            if ( chkDeletedTemplates.Checked )
            {
                IsArticleTemplate = true;
                Title = "Deleted Article Template List";
                hdrArticleList.InnerText = "Deleted Article Template List";
            }

            // Column visibility is set both ways on every request so the grid follows the
            // checkbox. Template lists hide the created, featured level, published and enabled
            // columns.
            if ( IsArticleTemplate )
            {
                Title = "Deleted Article Template List";
                hdrArticleList.InnerText = "Deleted Article Template List";
                //Hide some columns
                gvDeletedArticles.Columns[CreatedColumn].Visible = false;
                gvDeletedArticles.Columns[FeaturedLevelColumn].Visible = false;
                gvDeletedArticles.Columns[PublishedColumn].Visible = false;
                gvDeletedArticles.Columns[EnabledColumn].Visible = false;
            }
            else
            {
                Title = "Deleted Article List";
                hdrArticleList.InnerText = "Deleted Article List";
                //Show hidden columns
                gvDeletedArticles.Columns[CreatedColumn].Visible = true;
                gvDeletedArticles.Columns[FeaturedLevelColumn].Visible = true;
                gvDeletedArticles.Columns[PublishedColumn].Visible = true;
                gvDeletedArticles.Columns[EnabledColumn].Visible = true;
            }

            // The type and author drop-downs are bound only on the first request; on postbacks
            // they keep their items and selection through view state.
            if ( !IsPostBack )
            {
                var articleTypeCollection = _articleService.GetArticleTypes( AdminContext.Current.Site.Id );

                ddlArticleType.DataTextField = "ArticleTypeName";
                ddlArticleType.DataValueField = "Id";
                ddlArticleType.DataSource = articleTypeCollection;
                ddlArticleType.DataBind();

                LoadAuthors();

                // Seeds PageIndex before the unconditional DisplayArticleList call below reads it.
                PageIndex = 1;
            }

            //Display the content with given filters
            DisplayArticleList( false );
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Builds search arguments from the filter controls, validates them, and binds one page of
        /// deleted articles or templates to the grid and pager. A validation failure sets an error
        /// message and returns before GetArticles is called, so the grid is not rebound. Each
        /// active filter control gets the ' active' CSS class. isSorting is true only from the
        /// Sorting handler and makes the sort direction advance instead of repeating.
        /// </summary>
        private void DisplayArticleList( bool isSorting )
        {
            ArticleCollection deletedArticles = null;

            int? articleTypeId = null;
            string articleTitle = null;
            DateTime? fromDate = null;
            DateTime? toDate = null;
            // Dates in this year or earlier are rejected, so 1754 is the first accepted year.
            int minimumYear = 1753;
            int? selectedFeaturedIdentifier = null;
            int? author = null;

            // A selected value of -1 means no type filter; any other value is parsed as an integer
            // type id.
            if ( int.Parse( ddlArticleType.SelectedValue, CultureInfo.InvariantCulture ) != -1 )
            {
                articleTypeId = int.Parse( ddlArticleType.SelectedValue, CultureInfo.InvariantCulture );
                ddlArticleType.CssClass = " active";
            }


            //Get Article Title
            if ( !string.IsNullOrEmpty( txtDeletedArticleTitle.Text.Trim() ) )
            {
                articleTitle = txtDeletedArticleTitle.Text.Trim();
                txtDeletedArticleTitle.CssClass = " active";
            }

            // Both date boxes must be filled or both left empty. A date text that fails to parse
            // leaves its bound null, which drops that bound from the search. A null on either side
            // makes the fromDate > toDate test false, so no order error is raised.
            DateTime date;

            //Checking both dates are populated
            if ( !string.IsNullOrEmpty( txtStartDate.Text ) && !string.IsNullOrEmpty( txtEndDate.Text ) )
            {
                //If start date is entered, check its year is after 1753
                if ( DateTime.TryParse( txtStartDate.Text, out date ) )
                {
                    // Example: a date in 1753 stops here with an error, while a date in 1754
                    // passes.
                    if ( date.Year <= minimumYear )
                    {
                        NotifyHelper.SetMessage( "Invalid start date.", "error" );
                        return;
                    }
                    fromDate = date;
                }

                //If end date is entered, check its year is after 1753
                if ( DateTime.TryParse( txtEndDate.Text, out date ) )
                {
                    if ( date.Year <= minimumYear )
                    {
                        NotifyHelper.SetMessage( "Invalid end date.", "error" );
                        return;
                    }
                    toDate = date;
                }

                //If both dates are entered
                if ( fromDate > toDate )
                {
                    // Equal start and end dates pass, so a single-day range is allowed.
                    NotifyHelper.SetMessage( "End date must be greater than start date.", "error" );
                    return;
                }

                // Marked active only after both boxes passed the checks above.
                txtEndDate.CssClass = " active ";
                txtStartDate.CssClass = " active ";
            }
            //if only one of the dates is entered
            else if ( ( string.IsNullOrEmpty( txtStartDate.Text.Trim() ) && !string.IsNullOrEmpty( txtEndDate.Text.Trim() ) ) ||
                ( !string.IsNullOrEmpty( txtStartDate.Text.Trim() ) && string.IsNullOrEmpty( txtEndDate.Text.Trim() ) ) )
            {
                // Reached when exactly one trimmed box is filled.
                NotifyHelper.SetMessage( "Please enter both start and end dates.", "error" );
                return;
            }
            else
            {
                //Clear date fields
                txtStartDate.Text = string.Empty;
                // Both boxes are empty or whitespace here; clearing them removes any leftover
                // whitespace.
                txtEndDate.Text = string.Empty;
            }


            //
            // Featured Levels Filter
            //

            //'No Levels' filter cannot be combined with other levels

            if ( ( chklFeaturedSettingsFilter.Items[NoLevels].Selected ) &&
                   ( chklFeaturedSettingsFilter.Items[0].Selected ||
                     chklFeaturedSettingsFilter.Items[1].Selected ||
                     chklFeaturedSettingsFilter.Items[2].Selected ) )
            {
                // Example: ticking 'No Levels' together with level 1 stops here, before any
                // search.
                NotifyHelper.SetMessage( "'No Levels' filter cannot be combined with other filters. Please redefine the filter." , "error" );
                return;
            }

            // Display list with all three levels checked
            if ( chklFeaturedSettingsFilter.Items[0].Selected &&
                chklFeaturedSettingsFilter.Items[1].Selected &&
                chklFeaturedSettingsFilter.Items[2].Selected )
            {
                // The checks run in order: all three levels, then 'No Levels' alone, then any
                // subset of levels. With no box ticked none of them matches, so
                // selectedFeaturedIdentifier stays null and featured level is left out of the
                // search.
                selectedFeaturedIdentifier = _articleService.GetFeaturedIdentifier( false, true, true, true );
            }
            // Display list with no levels checked
            else if ( chklFeaturedSettingsFilter.Items[NoLevels].Selected )
            {
                selectedFeaturedIdentifier = _articleService.GetFeaturedIdentifier( true, false, false, false );
            }
            else if ( chklFeaturedSettingsFilter.Items[0].Selected ||
                 chklFeaturedSettingsFilter.Items[1].Selected ||
                 chklFeaturedSettingsFilter.Items[2].Selected )
            {
                // Display list with the selected levels checked
                selectedFeaturedIdentifier = _articleService.GetFeaturedIdentifier( false,
                                                                                     chklFeaturedSettingsFilter.Items[0].Selected,
                                                                                     chklFeaturedSettingsFilter.Items[1].Selected,
                                                                                     chklFeaturedSettingsFilter.Items[2].Selected );
            }


            //
            // Author Filter
            //

            //Get Selected Author
            if ( int.Parse( authorList.SelectedValue, CultureInfo.InvariantCulture ) != -1 )
            {
                // As with the type list, -1 means no author filter.
                author = int.Parse( authorList.SelectedValue, CultureInfo.InvariantCulture );
                authorList.CssClass = " active";
            }

            // Get sort column and sort direction
            string sortColumn = string.Empty;
            string sortDirection = string.Empty;

            // A stored sort expression means a header has been clicked; otherwise the default
            // column is sorted descending, whatever isSorting is.
            if ( !string.IsNullOrEmpty( CurrentSortExpression ) ) 
            {
                // Because && stops early, NextSortOrder is read here only when no direction is
                // stored, and that read stores and returns desc, so the test passes either way.
                // Example: on the first header click the direction is empty, this read stores
                // desc, and the isSorting branch then reads NextSortOrder again, flipping it to
                // asc. The first sort is therefore ascending, and each later click flips the
                // direction once, even when a different column is clicked.
                if ( !(string.IsNullOrEmpty( CurrentSortOrder ) && string.IsNullOrEmpty( NextSortOrder ) ) )
                {
                    sortColumn = CurrentSortExpression;
                    sortDirection = ( isSorting == true ? NextSortOrder : CurrentSortOrder );
                }
            }
            else
            {
                sortColumn = DefaultSortExpressionKey;
                sortDirection = DescendingSortOrderKey;
            }


            bool byDeleted = true;

            // Display list of deleted articles or deleted templates
            deletedArticles = _articleService.GetArticles(
                Admin.Web.AdminContext.Current.Site.Id,
                articleTypeId,
                isTemplate: IsArticleTemplate,
                articleTitle: articleTitle,
                fromDate: fromDate,
                toDate: toDate,
                selectedFeaturedIdentifier: selectedFeaturedIdentifier,
                author: author,
                pageIndex: PageIndex,
                pageSize: PageSize,
                sortColumn: sortColumn,
                sortDirection: sortDirection,
                byDeleted: byDeleted
                );


            // Display result message when no records found
            if ( deletedArticles.Count == 0 )
                NotifyHelper.SetMessage( "No records found", "info" );

            gvDeletedArticles.DataSource = deletedArticles;
            gvDeletedArticles.DataBind();
            // TotalCount, not the number of rows on this page, sets how many pages the pager
            // builds.
            pagerDeletedArticleList.TotalRecords = deletedArticles.TotalCount.Value;
            pagerDeletedArticleList.CreatePager();

        }

        #endregion

        #region UI Events

        /// <summary>
        /// Stores the clicked column, then rebinds with isSorting true so the direction advances.
        /// OnLoad has already bound the list once in this request with the previous sort.
        /// </summary>
        protected void gvDeletedArticles_Sorting( object sender, GridViewSortEventArgs e )
        {
            CurrentSortExpression = e.SortExpression;
            DisplayArticleList( true );
        }

        /// <summary>
        /// Replaces the numeric type id in each row's type cell with the type name; an id with no
        /// matching type stays as the number. It also gives each row's restore and delete buttons
        /// the article id from the id cell, hiding a button when the user lacks Add rights
        /// (restore) or Remove rights (delete). Types are fetched once per bind, not once per row.
        /// </summary>
        protected void gvDeletedArticles_DataBound( object sender, EventArgs e )
        {
            var articleTypeCollection = _articleService.GetArticleTypes( Admin.Web.AdminContext.Current.Site.Id );

            foreach ( GridViewRow row in gvDeletedArticles.Rows )
            {
                //Bind article type name based on ArticleTypeId in gridview
                foreach ( ArticleType articleType in articleTypeCollection )
                {
                    if ( int.Parse( row.Cells[ArticleTypeColumn].Text, CultureInfo.InvariantCulture ) == articleType.Id )
                    {
                        row.Cells[ArticleTypeColumn].Text = articleType.ArticleTypeName;
                        break;
                    }
                }

                //set arguments to each command button
                var restoreButton = row.FindControl( "lbtnRestore" ) as LinkButton;
                if ( restoreButton != null )
                {
                    if ( Admin.Web.AdminContext.IsAuthorized( AdminSubsystem.Articles, AdminOperation.Add ) )
                        restoreButton.CommandArgument = row.Cells[ArticleIdColumn].Text;
                    else
                        restoreButton.Visible = false;
                }

                var deleteButton = row.FindControl( "lbtnDelete" ) as LinkButton;
                if ( deleteButton != null )
                {
                    if ( Admin.Web.AdminContext.IsAuthorized( AdminSubsystem.Articles, AdminOperation.Remove ) )
                        deleteButton.CommandArgument = row.Cells[ArticleIdColumn].Text;
                    else
                        deleteButton.Visible = false;
                }
            }
        }

        /// <summary>
        /// Handles the DeleteArticle and RestoreArticle commands, whose argument is the article id
        /// set in the DataBound handler, then rebinds with the current filters, including after a
        /// failure. An article still linked to any bulk-email campaign is not deleted. An
        /// ExhibitionArticleException message is shown to the user as is; a DataException shows a
        /// generic message and is logged with the id.
        /// </summary>
        protected void gvDeletedArticles_RowCommand( object sender, CommandEventArgs e )
        {
            var id = 0;

            if ( e.CommandName == "DeleteArticle" )
            {
                try
                {
                    id = int.Parse( e.CommandArgument.ToString(), CultureInfo.InvariantCulture );

                    //Get all campaigns that the article is used in
                    var campaignCollection = _bulkEmailService.GetCampaignContentDataByContentIdContentType( id, ContentType.Article );
                    if ( campaignCollection != null && campaignCollection.Count > 0 )
                        NotifyHelper.SetMessage( "Article is associated to campaigns. Article delete failed", "error" );
                    else
                    {
                        _articleService.DeleteArticle( id, SiteId );
                    }
                }
                catch ( ExhibitionArticleException ex ) // Could not delete article
                {
                    NotifyHelper.SetMessage( ex.Message, "error" );
                }
                catch ( DataException ex )
                {
                    NotifyHelper.SetMessage( "Article delete failed.", "error" );
                    Log.Information( "Deleting article " + id + " failed" );
                    Log.Error( ex );
                }
            }

            if ( e.CommandName == "RestoreArticle" )
            {
                id = int.Parse( e.CommandArgument.ToString(), CultureInfo.InvariantCulture );
                // Restore loads the article, clears its Deleted flag and passes the whole entity
                // to RestoreArticle.
                Article articleRestored = _articleService.GetArticle( id );
                articleRestored.Deleted = false;
                _articleService.RestoreArticle( articleRestored );
            }

            DisplayArticleList( false );
        }

        /// <summary>
        /// A non-empty id box takes precedence and shows only that article, ignoring the other
        /// filters and paging. Otherwise the search starts over at page 1 with the current filters.
        /// </summary>
        protected void btnfilter_Click( object sender, EventArgs e )
        {
            if ( string.IsNullOrEmpty( txtDeletedArticleId.Text.Trim() ) )
            {
                PageIndex = 1;
                pagerDeletedArticleList.ResetCurrentPage();
                DisplayArticleList( false );
            }
            else
                DisplayArticle();
        }
        /// <summary>
        /// Clears the type, title, date, id and featured-level filters, resets paging and the date
        /// boxes' CSS classes, then rebinds. The author drop-down and the template checkbox keep
        /// their values.
        /// </summary>
        protected void btnReset_Click( object sender, EventArgs e )
        {
            ddlArticleType.SelectedIndex = 0;
            txtDeletedArticleTitle.Text = string.Empty;
            txtStartDate.Text = string.Empty;
            txtEndDate.Text = string.Empty;
            txtDeletedArticleId.Text = string.Empty;
            PageIndex = 1;
            pagerDeletedArticleList.ResetCurrentPage();
            chklFeaturedSettingsFilter.Items[0].Selected = false;
            chklFeaturedSettingsFilter.Items[1].Selected = false;
            chklFeaturedSettingsFilter.Items[2].Selected = false;
            chklFeaturedSettingsFilter.Items[NoLevels].Selected = false;
            txtEndDate.CssClass = "txtEndDate";
            txtStartDate.CssClass = "txtStartDate";
            DisplayArticleList( false );
        }

        /// <summary>
        /// Storing the clicked page in PageIndex before rebinding makes GetArticles fetch that
        /// page. The value stays in ViewState for later postbacks such as sorting.
        /// </summary>
        protected void pagerDeletedArticleList_PageIndexClick()
        {
            PageIndex = pagerDeletedArticleList.CurrentPageNumber;

            //Display articles based on the given filters
            DisplayArticleList( false );
        }

        /// <summary>
        /// Skips rows without an Article item, such as the header. For each data row it ticks the
        /// read-only featured level boxes from FeaturedIdentifier and shows the first author
        /// returned for the article, leaving the label unchanged when there is none. This makes one
        /// author query per row.
        /// </summary>
        protected void gvDeletedArticles_RowDataBound( object sender, GridViewRowEventArgs e )
        {
            var articleData = e.Row.DataItem as Article;
            if ( articleData != null )
            {
                //Initialize Featured Settigns CheckBoxList
                var chklFeaturedSettings = e.Row.FindControl( "chklFeaturedSettings" ) as CheckBoxList;
                if ( chklFeaturedSettings != null )
                { LoadFeaturedIdentifier( articleData.FeaturedIdentifier, chklFeaturedSettings ); }

                //Load the Author Name
                var authorName = e.Row.FindControl( "authorName" ) as Label;
                if ( authorName != null )
                {
                    AuthorCollection authorCollection = _articleService.GetAuthorsByArticle( articleData.Id );

                    //Get the first author from the collection
                    if ( authorCollection.Count > 0 )
                        authorName.Text = authorCollection.First().FullName;
                }
            }
        }

        #endregion

        #region Display

        /// <summary>
        /// Looks up a single article from the id box. The grid shows it only when it exists,
        /// belongs to the current site and is marked deleted; otherwise an empty list is bound with
        /// a 'No records found' message, so the pager total is 1 or 0. A non-integer id sets an
        /// error and leaves the grid unbound.
        /// </summary>
        private void DisplayArticle()
        {
            //Get and display the given article
            int articleId;
            if ( !int.TryParse( txtDeletedArticleId.Text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out articleId ) )
            {
                NotifyHelper.SetMessage( "Invalid article id.", "error" );
                return;
            }

            Article deletedArticle = _articleService.GetArticle( articleId );
            ArticleCollection deletedArticleCollection = new ArticleCollection();

            //Check if the article exists, belongs to this site and is deleted
            if ( deletedArticle != null && deletedArticle.SiteId == Admin.Web.AdminContext.Current.Site.Id && deletedArticle.Deleted == true )
            {
                deletedArticleCollection.Add( deletedArticle );
            }
            else
                NotifyHelper.SetMessage( "No records found", "info" );

            gvDeletedArticles.DataSource = deletedArticleCollection;
            gvDeletedArticles.DataBind();
            pagerDeletedArticleList.TotalRecords = deletedArticleCollection.Count;
            pagerDeletedArticleList.CreatePager();
        }

        //Load Featured Settings based on Featured Identifier
        private void LoadFeaturedIdentifier( int identifier, CheckBoxList chklFeaturedSettings )
        {
            // Bits of the identifier map to the row's boxes: 4 to item 0, 2 to item 1, and 1 to
            // item 2. Example: 6 (binary 110) ticks items 0 and 1, and 0 ticks none. Boxes are
            // only set, never cleared, and the list is disabled so it is display-only.
            int level1 = identifier & 4;
            int level2 = identifier & 2;
            int level3 = identifier & 1;

            if ( level1 == 4 )
            { chklFeaturedSettings.Items[0].Selected = true; }

            if ( level2 == 2 )
            { chklFeaturedSettings.Items[1].Selected = true; }

            if ( level3 == 1 )
            { chklFeaturedSettings.Items[2].Selected = true; }

            chklFeaturedSettings.Enabled = false;

        }

        //Load authors on page load
        private void LoadAuthors()
        {
            // Binds all authors of the current site; this runs only on the first request, and
            // DisplayArticleList later parses the selected value as an integer.
            AuthorCollection authorCollection = _articleService.GetAuthors( Admin.Web.AdminContext.Current.Site.Id );
            authorList.DataTextField = "FullName";
            authorList.DataValueField = "Id";
            authorList.DataSource = authorCollection;
            authorList.DataBind();
        }

        #endregion
    }
}
